/*
 * Derives region lists from the anchor graph, the island table and the open regions held by
 * JourneyManager. Regions are found through anchors: each island names its anchor, and
 * IslandsSystem maps an anchor to its region.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Survival.GlobalMap.Data;

namespace Survival.GlobalMap
{
    public class RegionsManager
    {
        private readonly AnchorsTrip _anchorsTrip;
        private readonly JourneyManager _journeyManager;
        private readonly IslandsSystem _islandsSystem;

        public RegionsManager(AnchorsTrip anchorsTrip, JourneyManager journeyManager, IslandsSystem islandsSystem)
        {
            _anchorsTrip = anchorsTrip;
            _journeyManager = journeyManager;
            _islandsSystem = islandsSystem;
        }

        /// <summary>
        /// Regions one graph step away from an anchor of an open region, excluding open regions and
        /// without duplicates. Example: open region 1 has anchor 3 linked to anchor 7 in region 2,
        /// so the result is [2].
        /// </summary>
        public List<int> GetAvailableForDiscover()
        {
            List<int> result = new List<int>();
            List<int> openRegions = _journeyManager.GetOpenRegions();
            foreach (int region in openRegions)
            {
                List<int> anchors = _islandsSystem.GetAnchorsFromRegion(region);
                foreach (int anchor in anchors)
                {
                    List<int> nextAnchors = _anchorsTrip.GetNextAnchors(anchor);
                    foreach (int nextAnchor in nextAnchors)
                    {
                        int nextRegion = _islandsSystem.GetRegion(nextAnchor);
                        if (!openRegions.Contains(nextRegion) && !result.Contains(nextRegion))
                        {
                            result.Add(nextRegion);
                        }
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Every region holding an island's anchor, minus the open ones; regions without islands
        /// never appear.
        /// </summary>
        public List<int> GetCloseRegions()
        {
            // Distinct() runs before removal, so each open region needs only one Remove.
            List<int> allAnchors = GetAllAnchors().Select(anchor => _islandsSystem.GetRegion(anchor)).Distinct().ToList();

            List<int> openRegions = _journeyManager.GetOpenRegions();
            foreach (int region in openRegions)
            {
                allAnchors.Remove(region);
            }

            return allAnchors;
        }

        /// <summary>
        /// Distinct anchors of all islands, in island order.
        /// </summary>
        private List<int> GetAllAnchors()
        {
            List<int> result = new List<int>();
            List<ModelIsland> islands = _islandsSystem.Islands;
            foreach (ModelIsland island in islands)
            {
                int anchor = island.Anchor;
                if (!result.Contains(anchor))
                {
                    result.Add(anchor);
                }
            }

            return result;
        }
    }
}
