/*
 * Keeps two sets of statistic entries, local and global, loaded from the data service at
 * construction. StatisticsInc and StatisticsAdd both feed one Add, which updates the key in both
 * sets, creating entries as needed, reports the entry to StatisticEvent only for listened keys,
 * and always fires StatisticsHappened with the local total. The getters never add entries; the
 * Save methods hand each set back to the data service.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Statistics.Models;
using Statistics.Signals;

namespace Statistics
{
    public class StatisticsManager
    {
        private const string LOCAL_KEY = "Statistics.Local";
        private const string GLOBAL_KEY = "Statistics.Global";

        private readonly IDataService _dataService;
        private readonly StatisticEvent _onEvent;
        private readonly StatisticsHappened _happened;
        private readonly Entries _local;
        private readonly Entries _global;
        private readonly HashSet<string> _listened = new HashSet<string>();

        public StatisticsManager(IDataService dataService, StatisticsInc inc, StatisticsAdd add, StatisticEvent onEvent,
            StatisticsHappened happened)
        {
            _dataService = dataService;
            _onEvent = onEvent;
            _happened = happened;
            // A set with nothing saved starts empty.
            _local = dataService.GetObject<Entries>(LOCAL_KEY) ?? new Entries();
            _global = dataService.GetObject<Entries>(GLOBAL_KEY) ?? new Entries();
            inc.Listen(key => Add(key, 1));
            add.Listen(Add);
        }

        public double Get(string key) => GetLocalEntry(key)?.Total ?? 0;

        public StatisticEntry GetLocalEntry(string key) => _local.List.Find(e => e.Key == key);

        public StatisticEntry GetGlobalEntry(string key) => _global.List.Find(e => e.Key == key);

        /// <summary>
        /// Falls back from local to global, then to a fresh entry that is not added to either set.
        /// </summary>
        public StatisticEntry GetEntry(string key) => GetLocalEntry(key) ?? GetGlobalEntry(key) ?? new StatisticEntry { Key = key };

        /// <summary>
        /// Removes by ordinal prefix: clearing "quest." drops "quest.a" and "quest.b", and leaves
        /// the global set alone.
        /// </summary>
        public void ClearLocalEntry(string key) => _local.List.RemoveAll(e => e.Key.StartsWith(key, StringComparison.Ordinal));

        /// <summary>
        /// Hands the local set to the data service with SetObject; no Save call follows here.
        /// </summary>
        public void SaveLocal() => _dataService.SetObject(LOCAL_KEY, _local);

        public void SaveGlobal() => _dataService.SetObject(GLOBAL_KEY, _global);

        // a listened key has its local entry, counted from nought
        public void Listen(string key)
        {
            _listened.Add(key);
            Find(_local, key);
        }

        public void Unlisten(string key) => _listened.Remove(key);

        private void Add(string key, double value)
        {
            var entry = Find(_local, key);
            entry.Add(value);
            Find(_global, key).Add(value);
            if (_listened.Contains(key))
            {
                _onEvent.Fire(key, entry);
            }

            // The cast drops fractions: a local total of 2.5 is reported as 2.
            _happened.Fire(key, (int)entry.Total);
        }

        /// <summary>
        /// Linear search; the first entry with the key wins, and a missing one is appended with
        /// zero totals.
        /// </summary>
        private static StatisticEntry Find(Entries entries, string key)
        {
            var entry = entries.List.Find(e => e.Key == key);
            if (entry == null)
            {
                entry = new StatisticEntry { Key = key };
                entries.List.Add(entry);
            }

            return entry;
        }

        [Serializable]
        private class Entries
        {
            public List<StatisticEntry> List = new List<StatisticEntry>();
        }
    }
}
