/*
 * Keeps the list of region ids marked as in progress and persists it under a fixed key. Region
 * names are turned into ids by the number after the first dot. Opening a region also reports
 * analytics, opens it on the global map and shows the map HUD. Initialize must run before any
 * other call, because the data object is only created in Load.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Zenject;
using Garmerix;
using Survival.Windows.Panels;

namespace Survival.GlobalMap
{
    public class RadarManager : IInitializable
    {
        [System.Serializable]
        private class DataJson
        {
            public List<int> RegionsInProgress;
        }


        private readonly string RADAR_MANAGER_KEY = "RadarManager.Data";
        private readonly IDataService _dataService;
        private readonly GlobalMapManager _mapManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly HudControlsManager _hudControlsManager;
        private DataJson _data;

        public RadarManager(IDataService dataService, GlobalMapManager mapManager, AnalyticsRaft analyticsRaft, HudControlsManager hudControlsManager)
        {
            _dataService = dataService;
            _mapManager = mapManager;
            _analyticsRaft = analyticsRaft;
            _hudControlsManager = hudControlsManager;
        }

        public void Initialize()
        {
            Load();
        }

        /// <summary>
        /// The region is removed from the in-progress list after the map has opened it, and the
        /// list is then saved.
        /// </summary>
        public void SetRegionOpen(string region)
        {
            int regionInt = GetNumFromString(region);
            _analyticsRaft.OpenLocation(regionInt);
            _mapManager.SetRegionOpen(regionInt);
            _hudControlsManager.OnMap();
            _data.RegionsInProgress.Remove(regionInt);
            Save();
        }

        /// <summary>
        /// Replaces the list without saving, so the stored data keeps the old ids until the next
        /// save.
        /// </summary>
        public void Clear()
        {
            _data.RegionsInProgress = new List<int>();
        }

        public bool RegionInProgress(string region)
        {
            int regionInt = GetNumFromString(region);
            return RegionInProgress(regionInt);
        }

        private bool RegionInProgress(int region)
        {
            return _data.RegionsInProgress.Any(a => a == region);
        }

        /// <summary>
        /// Adds without checking for an existing entry.
        /// </summary>
        public void SetRegionInProgress(string region)
        {
            int regionInt = GetNumFromString(region);
            _data.RegionsInProgress.Add(regionInt);
            Save();
        }

        /// <summary>
        /// Takes the integer after the first dot, so "X.3" gives 3. A name without a dot, or with a
        /// non-numeric part, throws.
        /// </summary>
        private int GetNumFromString(string region)
        {
            return int.Parse(region.Split('.')[1]);
        }
        
        private void Save()
        {
            _dataService.SetObject(RADAR_MANAGER_KEY, _data);
        }

        private void Load()
        {
            if (_dataService.Has(RADAR_MANAGER_KEY))
            {
                _data = _dataService.GetObject<DataJson>(RADAR_MANAGER_KEY);
            }
            else
            {
                _data = new DataJson()
                {
                    RegionsInProgress = new List<int>()
                };
            }
        }
    }
}
