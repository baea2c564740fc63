/*
 * Keeps a saved record of which map anchors, regions and islands are known, opened and visited,
 * and reads and writes it through the data service under a key from SettingsPrefs. The Places
 * property loads the record the first time it is read. When nothing is stored yet, Clear builds a
 * fresh record seeded from anchor 1 and saves it. Visits and tutorial-quest openings change the
 * record and save it straight away, and quest openings also refresh the island's marker through
 * IslandsGenerator.
 */
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Activities;
using Survival.Controllers;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
#region

#endregion

namespace Survival.GlobalMap
{
    public class AvailablePlacesManager
    {
        #region Fields
        private string _saveKey;
        private AvailablePlaces _places;
        private readonly Acme.Cloud.DataService.Interfaces.IDataService _dataService;
        private readonly IslandsSystem _islandsSystem;
        private readonly AnchorsTrip _anchorsTrip;
        private readonly IslandsGenerator _islandsGenerator;
        #endregion

        #region Constructors
        public AvailablePlacesManager(Acme.Cloud.DataService.Interfaces.IDataService dataService,
                                      IslandsSystem islandsSystem,
                                      AnchorsTrip anchorsTrip, IslandsGenerator islandsGenerator, TutorialQuestStart tutorialQuestStart)
        {
            _dataService = dataService;
            _islandsSystem = islandsSystem;
            _islandsGenerator = islandsGenerator;
            _anchorsTrip = anchorsTrip;
            _saveKey = SettingsPrefs.GetKey("AvailablePlacesManager");
            // Each quest start opens the islands tied to that quest, so this subscription has to
            // exist before any tutorial quest starts.
            tutorialQuestStart.Listen(TryOpenIsland);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reading Places can run Load, and Load may run Clear and Save, so the first read can also
        /// write to the data service.
        /// </summary>
        public AvailablePlaces Places
        {
            get
            {
                if (_places == null)
                {
                    Load();
                }
                return _places;
            }
        }

        #endregion

        #region Methods

        #region Save Load

        public void Save()
        {
            Debug.LogFormat("[{0}] Save {1}\n", GetType(), Places);
            _dataService.SetObject(_saveKey, Places);
        }

        /// <summary>
        /// When the key is missing, Clear fills _places and saves it, so the next Load reads the
        /// stored copy instead of building a new one.
        /// </summary>
        public void Load()
        {
            if(_dataService.Has(_saveKey))
            _places = _dataService.GetObject<AvailablePlaces>(_saveKey);
            else
            {
                Clear();
            }
            string str = string.Format("[{0}] Load {1}", GetType(), Places);
            Debug.Log(str);
        }

        public void Clear()
        {
            // The record is built from anchor 1's islands, and then AddFirstPlaces adds those same
            // islands again.
            _places = new AvailablePlaces(_islandsSystem.GetIslandsFromAnchor(1));
            AddFirstPlaces();
            Save();
        }
        
        public void AddFirstPlaces()
        {
            // Anchor 1 is registered as both an anchor and a region, while anchor 2 is registered
            // only as a region, with different constructor arguments.
            PlaceInt firstAnchor = new PlaceInt(1, true, 1);         
            PlaceInt secondAnchor = new PlaceInt(2, false, 0);

            Places.AddIslands(_islandsSystem.GetIslandsFromAnchor(1));
            Places.AddAnchor(firstAnchor);
            Places.AddRegion(firstAnchor);
            Places.AddRegion(secondAnchor);
        }
        #endregion
        public bool IslandIsOpen(Index island)
        {
            return Places.IslandIsOpen(island);
        }

        private void TryOpenIsland(string quest)
        {
            var islands = _islandsSystem.GetModelsIsland(quest);
            // A quest with no linked island models leaves the record unchanged and nothing is
            // saved.
            if (islands.Count == 0)
            {
                return;
            }
            string islandsString = "Open island ";
            foreach (var model in islands)
            {
                var island = model.Island;
                // Each island is saved as soon as it is opened and before its marker is updated,
                // so the stored state and the marker change together, one island at a time.
                Places.SetIslandOpen(island);
                Save();
                _islandsGenerator.UpdateMarker(island);
                islandsString += island + " ";
            }
        }

        public void VisitIsland(Index island)
        {
            Places.VisitIsland(island);
            Save();
        }

        public void VisitAnchor(int anchor)
        {
            // Forward anchors are added only when the anchor is missing or its stored visit count
            // is zero. For example, if anchor 3 leads to 4 and 5, that visit adds whichever of 4
            // and 5 are missing.
            if ((Places.GetAnchor(anchor)?.VisitCount ?? 0) == 0)
            {
                var forward = _anchorsTrip.GetNextAnchors(anchor);
                foreach (var a in forward)
                {
                    if (Places.GetAnchor(a) == null)
                    {
                        // Anchors already in the record are never replaced, so their stored counts
                        // are kept.
                        Places.AddAnchor(new PlaceInt(a, true, 0));
                    }
                }
            }

            // The region and the anchor's islands are recorded on every visit, not only the first.
            var region = _islandsSystem.GetRegion(anchor);
            Places.VisitAnchor(anchor, region);

            var islands = _islandsSystem.GetIslandsFromAnchor(anchor);
            Places.AddIslands(islands);

            Save();
        }
        public override string ToString()
        {
            return Places.ToString();
        }
        #endregion

        #region Components

        #endregion
    }
}
