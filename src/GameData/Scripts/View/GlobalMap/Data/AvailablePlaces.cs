/*
 * Keeps the player's progress per place: islands keyed by Index, anchors and regions keyed by int,
 * each with an open flag and a visit count. Add methods insert a place only when no entry has the
 * same Uid, so each list holds at most one entry per Uid. Visit methods look up the place and go
 * through PlaceBase.Visit, which counts a visit only while the place is open. Getters return
 * places or their Uids filtered by open state and visit count. ToString prints each list as
 * Uid.Open.VisitCount entries for logging.
 */
using System;
using System.Collections.Generic;
using Survival.Activities;
using Survival.GlobalMap.Data.Interfaces;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class AvailablePlaces
    {
        /// <summary>
        /// Starts with empty anchor and region lists. The given islands list is stored as the same
        /// object, not copied, so later changes by either side show in both.
        /// </summary>
        public AvailablePlaces(List<PlaceIndex> islands)
        {
            _anchors = new List<PlaceInt>();
            _regions = new List<PlaceInt>();

            _islands = islands;
        }

        [UnityEngine.SerializeField] private List<PlaceIndex> _islands;
        [UnityEngine.SerializeField] private List<PlaceInt> _anchors;
        [UnityEngine.SerializeField] private List<PlaceInt> _regions;

        /// <summary>
        /// An island that is missing from the list counts as closed.
        /// </summary>
        public bool IslandIsOpen(Index island)
        {
            var target = _islands.Find(i => i.Uid == island);
            return target != null && target.Open;
        }

        /// <summary>
        /// Returns false when the island is unknown or still closed. A visit is counted only on an
        /// open island.
        /// </summary>
        public bool VisitIsland(Index island)
        {
            var target = _islands.Find(i => i.Uid == island);
            return Visit(target);
        }

        /// <summary>
        /// The non-short-circuit &amp; makes both places get visited even when the anchor is
        /// missing or closed. For example, with a closed anchor and an open region, the region's
        /// count still rises and the result is false.
        /// </summary>
        public bool VisitAnchor(int anchorUid, int regionsUid)
        {
            var anchor = _anchors.Find(a => a.Uid == anchorUid);
            var region = _regions.Find(a => a.Uid == regionsUid);
            return Visit(anchor) & Visit(region);
        }

        /// <summary>
        /// A missing place (null) counts as a failed visit and is not an error.
        /// </summary>
        private static bool Visit(IVisit place)
        {
            return place != null && place.Visit();
        }

        /// <summary>
        /// Membership is decided by Uid alone. A second PlaceIndex with a known Uid is dropped even
        /// if its open state or count differs.
        /// </summary>
        public void AddIsland(PlaceIndex island)
        {
            if (_islands.Exists(x => x.Uid == island.Uid) == false)
            {
                _islands.Add(island);
            }
        }

        public void AddIslands(List<PlaceIndex> islands)
        {
            foreach (var island in islands)
            {
                AddIsland(island);
            }
        }

        public void AddAnchor(PlaceInt anchor)
        {
            if (_anchors.Exists(x => x.Uid == anchor.Uid) == false)
            {
                _anchors.Add(anchor);
            }
        }

        public void AddRegion(PlaceInt region)
        {
            if (_regions.Exists(x => x.Uid == region.Uid) == false)
            {
                _regions.Add(region);
            }
        }

        public PlaceIndex GetIsland(Index island)
        {
            return _islands.Find(i => i.Uid == island);
        }

        /// <summary>
        /// Returns null for an unknown region. Otherwise returns the first region with that Uid,
        /// which is the only one, because AddRegion rejects duplicate Uids.
        /// </summary>
        public PlaceInt GetRegion(int @region)
        {
            if (_regions.Exists(a => a.Uid == region) == false)
            {
                return null;
            }

            return _regions.Find(a => a.Uid == region);
        }

        public List<int> GetOpenRegions()
        {
            var open = _regions.FindAll(r => r.Open);
            return GetIndexFromList(open);
        }

        public PlaceInt GetAnchor(int anchor)
        {
            if (_anchors.Exists(a => a.Uid == anchor) == false)
            {
                return null;
            }

            return _anchors.Find(a => a.Uid == anchor);
        }

        public List<int> GetAvailableAnchors()
        {
            var available = _anchors.FindAll(a => a.Open);
            return GetIndexFromList(available);
        }

        /// <summary>
        /// An anchor counts as visited only if it is open and its VisitCount is above 0. Closed
        /// anchors are left out even if they were visited earlier.
        /// </summary>
        public List<int> GetVisitedAnchors()
        {
            var available = _anchors.FindAll(a => a.Open);
            var visited = available.FindAll(a => a.VisitCount > 0);
            return GetIndexFromList(visited);
        }

        private static List<int> GetIndexFromList(List<PlaceInt> list)
        {
            var result = new List<int>();
            foreach (var place in list)
            {
                result.Add(place.Uid);
            }

            return result;
        }

        private static List<Index> GetIndexFromList(List<PlaceIndex> list)
        {
            var result = new List<Index>();
            foreach (var place in list)
            {
                result.Add(place.Uid);
            }

            return result;
        }

        /// <summary>
        /// An unknown island is added as a new open entry with zero visits, since open defaults to
        /// true. A known island is unlocked in place and keeps its count.
        /// </summary>
        public void SetIslandOpen(Index island)
        {
            var target = _islands.Find(i => i.Uid == island);
            if (target == null)
            {
                target = new PlaceIndex(uid: island);
                AddIsland(target);

                return;
            }

            target.Unlock();
        }

        /// <summary>
        /// Unlike SetIslandOpen, an unknown region is ignored and no entry is created.
        /// </summary>
        public void SetRegionOpen(int region)
        {
            var target = _regions.Find(r => r.Uid == region);
            target?.Unlock();
        }

        public override string ToString()
        {
            var info = string.Empty;
            info += "\n\tIslands: " + ToString(_islands);
            info += "\n\tAnchors: " + ToString(_anchors);
            info += "\n\tRegions: " + ToString(_regions);
            return info;
        }
         
        /// <summary>
        /// Each entry prints as Uid.Open.VisitCount followed by "; ". For example, anchor 3, open,
        /// visited twice prints "3.True.2; ".
        /// </summary>
        private static string ToString(List<PlaceInt> list)
        {
            if (list == null)
            {
                return "null list";
            }

            var info = string.Empty;
            foreach (var target in list)
            {
                info += string.Format("{0}.{1}.{2}; ", target.Uid, target.Open, target.VisitCount);
            }

            return info;
        }

        private static string ToString(List<PlaceIndex> list)
        {
            if (list == null)
            {
                return "null list";
            }

            var info = string.Empty;
            foreach (var target in list)
            {
                info += string.Format("{0}.{1}.{2}; ", target.Uid, target.Open, target.VisitCount);
            }

            return info;
        }
    }
}
