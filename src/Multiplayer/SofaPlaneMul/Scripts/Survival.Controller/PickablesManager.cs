/*
 * Resolves a pickable by uid and turns it into inventory gains when taken. Each regular entry is
 * forwarded through the AddItem signal and counted in statistics. Special entries are only logged.
 * Taking a random pickable can also grant a fixed amount of experience. TakeWithAnalytics reports
 * the floating item to analytics first and then performs the same Take.
 */
using System;
using Garmerix;
using Survival.Models;
using Survival.Signals;
using Statistics.Signals;
using UnityEngine;

namespace Survival.Controllers
{
    public class PickablesManager
    {
        private readonly ItemGenerator _generators;
        private readonly Pickables _pickables;
        private readonly AddItem _addItem;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly AddExpirience _addExpirience;
        private readonly AnalyticsRaft _analyticsRaft;

        public PickablesManager(ItemGenerator generators, Pickables pickables, AddItem addItem
            , StatisticsAdd statisticsAdd, AddExpirience addExpirience
            , AnalyticsRaft analyticsRaft)
        {
            _generators = generators;
            _pickables = pickables;
            _addItem = addItem;
            _statisticsAdd = statisticsAdd;
            _addExpirience = addExpirience;
            _analyticsRaft = analyticsRaft;
        }

        /// <summary>
        /// Looks in the placed-pickables registry first and falls back to the item generator, so
        /// the result can be null if neither knows the uid.
        /// </summary>
        public IPickable Get(string uid)
        {
            return _pickables.Get(uid)
                   ?? _generators.Get(uid);
        }

        /// <summary>
        /// Resolves the pickable once for analytics; Take resolves it again by the same uid.
        /// </summary>
        public void TakeWithAnalytics(string uid, bool isExp = true)
        {
            IPickable pickable = Get(uid);
            _analyticsRaft.GetFloatingItem(pickable);
            Take(uid, isExp);
        }
        
        /// <summary>
        /// The uid must resolve to a pickable, since its entries are enumerated without a null
        /// check.
        /// </summary>
        public void Take(string uid, bool isExp)
        {
            IPickable pickable = Get(uid);
            var counts = 0;

            // One collection event per take for the container uid, independent of how many entries
            // it yields.
            _statisticsAdd.Fire("container.collected." + uid, 1);
            foreach (IItemEntry item in pickable.GetEntries())
            {
                // Uses the non-short-circuit '&'. A non-special entry whose uid is "Nothing"
                // matches neither branch and is skipped entirely.
                if (!item.Special & item.Uid != "Nothing")
                {
                    int count = item.Count;
                    counts += count;
                    _addItem.Fire(item.Uid, count);
                    _statisticsAdd.Fire("resource.collected." + item.Uid, count);
                }
                else if (item.Special)
                {
                    AddSpecial(item);
                }
            }
            
            if (isExp)
            {
                // When isExp is true the pickable must be a PickableRandom, or the cast throws
                // InvalidCastException.
                PickableRandom random = (PickableRandom)pickable;
                if (random.IsAvailable)
                {
                    int exp = 5;
                    _addExpirience.Fire(exp);
                }
            }
            
            // Reports the summed count of regular entries. For example, entries of 3 and 2 report
            // 5, and a take with only special entries reports 0.
            _statisticsAdd.Fire("resource.collected.all", counts);
        }

        private void AddSpecial(IItemEntry item)
        {
            Debug.Log("Собран специальный предмет " + item.Uid +" в количестве " + item.Count);
        }
    }

}
