/*
 * Creates, persists and times map events per location uid. Events live in an EventsStarted list,
 * loaded from the data service under "Map.Events" together with a seed counter. GetEvent returns
 * the stored entry or generates one from LocationEventsSetting. StartEvent, QuickFinishEvent and
 * FinishEvent edit an existing entry. Every change goes through Save, which writes both keys and
 * then saves the player.
 */
using Acme.Cloud.DataService.Interfaces;
using Survival.Controllers;
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Survival.MapEvents
{
    public class MapEventsManager
    {
        private readonly IDataService _dataService;
        private readonly LocationEventsSetting _eventsSetting;
        private readonly Things.Models.Items _itemsDb;
        private readonly PlayerManager _playerManager;
        private readonly EventsStarted _events;

        private int _seedValue;

        /// <summary>
        /// Each read adds one and returns the new value, so a stored 5 yields 6. Every
        /// System.Random built in GetRandomItem therefore gets a fresh seed, and Save keeps the
        /// counter across restarts.
        /// </summary>
        private int _seed
        {
            get => _seedValue += 1;
            set => _seedValue = value != int.MaxValue ? value : 0;
        }

        public MapEventsManager(IDataService dataService, LocationEventsSetting eventsSetting, Things.Models.Items itemsDB, PlayerManager playerManager)
        {
            _dataService = dataService;
            _eventsSetting = eventsSetting;
            _itemsDb = itemsDB;
            _playerManager = playerManager;
            _events = _dataService.GetObject<EventsStarted>("Map.Events") ??
                      new EventsStarted();

            _seedValue = _dataService.GetInt("Map.Events.Seed");
        }

        private void Save()
        {
            _dataService.SetObject("Map.Events", _events);
            _dataService.SetInt("Map.Events.Seed", _seedValue);
            _playerManager.Save();
        }

        public void Clear()
        {
            // Only the events key is deleted; the stored seed stays, so later rewards continue
            // from it.
            _events?.List.Clear();
            _dataService.Delete("Map.Events");
        }

        public EventData GetEvent(string uid)
        {
            if (_events != null)
            {
                var result = _events.List.SingleOrDefault(f => f.Uid == uid);

                if (result != null)
                {
                    return result;
                }
            }

            return GenerateEvent(uid);
        }

        public bool IsEventStarted()
        {
            return _events.List.Any(f => f.IsStart);
        }

        private EventData GenerateEvent(string uid)
        {
            var setting = _eventsSetting.Get(uid);

            if (setting == null)
            {
                return null;
            }

            var result = new EventData(uid);
            var filter = new List<string>();

            // Filling the three slots in order, with each chosen uid added to filter, keeps the
            // rewards of one event distinct.
            for (int i = 0; i < result.Rewards.Length; i++)
            {
                result.Rewards[i] = GetRandomItem(setting.Reward, filter);
                filter.Add(result.Rewards[i]);
            }
            var price = 0;
            // Range with int bounds excludes the max, so each reward adds 5 to 10. For example,
            // 7+9+10 = 26 gives a DublonPrice of 13.
            foreach (var item in result.Rewards) {
                 price += UnityEngine.Random.Range(5, 11);
            }
            result.DublonPrice = price <= 6 ? 3 : price / 2;
            result.Required[0] = setting.Hunger;
            result.Required[1] = setting.Thirst;
            _events.List.Add(result);

            Save();
            return result;
        }

        private string GetRandomItem(List<Things.Models.ThingType> items, List<string> filter)
        {
            var rnd = new System.Random(_seed);

            int randomIndex;
            do
            {
                // The loop redraws until the item is not in filter, so the reward pool needs at
                // least as many distinct Uids as there are reward slots.
                randomIndex = rnd.Next(0, items.Count);
            } while (filter.Any(f => f == items[randomIndex].Uid));

            return items[randomIndex].Uid;
        }

        public void StartEvent(string uid)
        {
            var setting = _eventsSetting.Get(uid);

            if (setting == null)
            {
                return;
            }

            var eventData = _events.List.Find(f => f.Uid == uid);

            if (eventData == null)
            {
                return;
            }

            // With MinTime 30 and MaxTime 60 this picks 30 to 59 minutes, since the integer
            // overload excludes the max.
            var time = UnityEngine.Random.Range(setting.MinTime, setting.MaxTime);

            // EndTime is local time in seconds counted from DateTime's default value, January 1 of
            // year 1.
            eventData.EndTime = (long)(DateTime.Now.AddMinutes(time) - default(DateTime)).TotalSeconds;            
            eventData.IsStart = true;

            Save();
        }

        public void QuickFinishEvent(string uid)
        {
            var setting = _eventsSetting.Get(uid);

            if (setting == null)
            {
                return;
            }

            var eventData = _events.List.Find(f => f.Uid == uid);

            if (eventData == null)
            {
                return;
            }

            // Sets EndTime to the current moment on the same scale as StartEvent, leaving IsStart
            // unchanged.
            eventData.EndTime = (long)(DateTime.Now - default(DateTime)).TotalSeconds;         

            Save();
        }

        public int GetRandomAmount()
        {
            return _eventsSetting.GetRandomItemAmount();
        }
        
        public void FinishEvent(string uid)
        {
            _events.List.RemoveAll(f => f.Uid == uid);

            Save();
        }
    }
}
