/*
 * Facade over JourneyManager and RegionsManager that gives map code one place to query regions,
 * anchors, islands and the player's position. It also opens regions and moves to anchors or visits
 * islands. Every member forwards a single call, and the class holds no state of its own.
 */
using System.Collections.Generic;
using Survival.GlobalMap.Data;
using Survival01;

namespace Survival.GlobalMap
{
    public class GlobalMapManager
    {
        private readonly JourneyManager _journeyManager;
        private readonly RegionsManager _regionsManager;
        
        public GlobalMapManager(JourneyManager journeyManager, RegionsManager regionsManager)
        {
            _journeyManager = journeyManager;
            _regionsManager = regionsManager;
        }

        public int[] GetAvailableToDiscoverRegions() => _regionsManager.GetAvailableForDiscover().ToArray();
        public List<int> GetOpenRegion() => _journeyManager.GetOpenRegions();
        public List<int> GetCloseRegion() => _regionsManager.GetCloseRegions();
        public List<int> GetAvailableAnchors() => _journeyManager.GetAvailableAnchors();
        public List<int> GetVisitedAnchors() => _journeyManager.GetVisitedAnchors();
        public void SetRegionOpen(int region) => _journeyManager.SetRegionOpen(region);
        public void MoveToAnchor(int anchor) => _journeyManager.MoveToAnchor(anchor);
        public TripModel GetCurrentAnchor() => _journeyManager.GetCurrentAnchor();
        public int GetAnchorTripTime(int toAnchor) => _journeyManager.GetAnchorTripTime(toAnchor);
        public void TryVisitIsland(Activities.Index island) => _journeyManager.TryVisitIsland(island);
        public bool IsIslandAvailable(Activities.Index island) => _journeyManager.IsIslandAvailable(island);
        /// <summary>
        /// A missing island gives null, and null &gt; 0 is false, so an unknown island reads as not
        /// visited. Only a VisitCount above zero counts as visited.
        /// </summary>
        public bool IsIslandVisited(Activities.Index index) => _journeyManager.GetAvailableIsland(index)?.VisitCount > 0;
        public Position GetPlayerState() => _journeyManager.GetPlayerPosition();
    }
}
