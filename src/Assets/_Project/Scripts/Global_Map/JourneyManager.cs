/*
 * Drives the player's journey on the global map by combining the anchor graph, the saved position,
 * the opened places and the running trip. Initialize calls Load, which restores position and
 * places before deciding whether the saved trip is resumed or cancelled. Opening a region updates
 * the place records from graph neighbours and saves them. Island and anchor moves are forwarded to
 * the position, island generator and trip managers, and Clear resets all three saved stores.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Managers;
using Acme.Utils;
using Save;
using Save.Models;
using Survival.Islands;
using Survival.Models;
using Survival01;
using Zenject;
using UnityEngine;
using Survival.Controllers;
using Survival.GlobalMap.Data;
using Quests;

namespace Survival.GlobalMap
{
    public class JourneyManager  : IInitializable
    {
        private readonly AnchorsTrip _anchorsTrip;
        private readonly IslandsSystem _islandsSystem;
        private readonly PlayerPositionManager _playerPositionManager;
        private readonly AvailablePlacesManager _availablePlacesManager;
        private readonly TripManager _tripManager;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly PlayerManager _playerManager;

        public JourneyManager(AnchorsTrip anchorsTrip, 
            IslandsSystem islandsSystem, 
            PlayerPositionManager playerPositionManager, 
            AvailablePlacesManager availablePlacesManager,
            TripManager tripManager, 
            IslandsGenerator islandsGenerator, 
            PlayerManager playerManager)
        {
            _anchorsTrip = anchorsTrip;
            _islandsSystem = islandsSystem;
            _playerPositionManager = playerPositionManager;
            _availablePlacesManager = availablePlacesManager;
            _tripManager = tripManager;
            _islandsGenerator = islandsGenerator;
            _playerManager = playerManager;
        }

        public void Initialize()
        {
            Load();
        }

        /// <summary>
        /// Position and places load first because the respawn branch stands the player at the
        /// loaded anchor. With the OneWay respawn type the trip is reset, the player is put back on
        /// the saved anchor, and the saved trip is not loaded at all.
        /// </summary>
        public void Load()
        {
            _playerPositionManager.Load();
            _availablePlacesManager.Load();

            PlayerJson playerJson = _playerManager.GetPlayerJson();
            if (playerJson.RespawnType == RespawnType.OneWay)
            {
                _tripManager.AfterDie();
                _playerPositionManager.StandToAnchor(_playerPositionManager.GetAnchor());
                return;
            }

            _tripManager.Load();
        }

        public List<int> GetOpenRegions()
        {
            return _availablePlacesManager.Places.GetOpenRegions();
        }

        /// <summary>
        /// Opens region and extends the place records around it, saving once at the end. An anchor
        /// of the region is added, with true and 0, only when one of its neighbours is already
        /// recorded and the anchor itself is not. Every neighbour's region that has no record is
        /// added with false and 0. Example: region 2 holds anchor 5, linked to recorded anchor 4 in
        /// region 1, so 5 is added, and region 1, already recorded, is left as it is.
        /// </summary>
        public void SetRegionOpen(int region)
        {
            _availablePlacesManager.Places.SetRegionOpen(region);
            List<int> anchors = _islandsSystem.GetAnchorsFromRegion(region);

            foreach (int anchor in anchors)
            {
                List<int> nextAnchors = _anchorsTrip.GetNextAnchors(anchor);
                foreach (int nextAnchor in nextAnchors)
                {
                    PlaceInt visitedAnchor = _availablePlacesManager.Places.GetAnchor(nextAnchor);
                    if (visitedAnchor != null && _availablePlacesManager.Places.GetAnchor(anchor) == null)
                    {
                        PlaceInt placeInt = new PlaceInt(anchor, true, 0);
                        _availablePlacesManager.Places.AddAnchor(placeInt);
                    }
                    
                    int nextRegion = _islandsSystem.GetRegion(nextAnchor);
                    if (_availablePlacesManager.Places.GetRegion(nextRegion) == null)
                    {
                        PlaceInt placeInt = new PlaceInt(nextRegion, false, 0);
                        _availablePlacesManager.Places.AddRegion(placeInt);
                    }
                }
            }

            _availablePlacesManager.Save();
        }

        /// <summary>
        /// Does nothing when the island is not open; otherwise the island generator starts it.
        /// </summary>
        public void TryVisitIsland(Activities.Index island)
        {
            if (!_availablePlacesManager.IslandIsOpen(island))
            {
                return;
            }

            _islandsGenerator.StartIsland(island);
        }

        public bool IsIslandAvailable(Activities.Index island)
        {
            return _availablePlacesManager.IslandIsOpen(island);
        }

        public void MoveToIsland(Activities.Index island)
        {
            _playerPositionManager.MoveToIsland(island);
        }

        public void VisitIsland(Activities.Index island)
        {
            _availablePlacesManager.VisitIsland(island);
            _playerPositionManager.VisitIsland(island);
        }

        /// <summary>
        /// A wrong position state is only logged, and the trip still starts from the saved anchor.
        /// </summary>
        public void MoveToAnchor(int anchor)
        {
            if (_playerPositionManager.GetState() != Position.Anchor)
            {
                Debug.LogErrorFormat("[{0}] current Player Position State != anchor", GetType());
            }

            _tripManager.StartTrip(_playerPositionManager.GetAnchor(), anchor);
        }

        public void BoostTrip()
        {
            _tripManager.Boost();
        }

        public Position GetPlayerPosition()
        {
            return _playerPositionManager.GetState();
        }

        /// <summary>
        /// During a trip the model describes the current leg and its progress; otherwise it wraps
        /// the anchor the player stands on.
        /// </summary>
        public TripModel GetCurrentAnchor()
        {
            if (_playerPositionManager.InTrip())
            {
                return _tripManager.GetCurrentProgress();
            }

            return new TripModel(_playerPositionManager.GetAnchor());
        }

        public int GetTripRemainingTime() => _tripManager.GetRemainingTime();
        /// <summary>
        /// Time is measured from the End of the current anchor model, so during a trip it depends
        /// on the leg that GetCurrentProgress reports.
        /// </summary>
        public int GetAnchorTripTime(int toAnchor)
        {
            return _anchorsTrip.GetTime(GetCurrentAnchor().End, toAnchor);
        }

        public List<int> GetAvailableAnchors()
        {
            return _availablePlacesManager.Places.GetAvailableAnchors();
        }

        public List<int> GetVisitedAnchors()
        {
            return _availablePlacesManager.Places.GetVisitedAnchors();
        }

        public PlaceIndex GetAvailableIsland(Activities.Index index)
        {
            return _availablePlacesManager.Places.GetIsland(index);
        }

        public void Clear()
        {
            _availablePlacesManager.Clear();
            _playerPositionManager.Clear();
            _tripManager.Clear();
        }
    }
}
