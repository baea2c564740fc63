/*
 * Holds the designer-authored table of ModelIsland rows as a downloadable ScriptableObject and
 * answers lookups against it. An island's Index maps to its anchor, an anchor maps to its region,
 * and a region maps to its anchors. Anchors also produce fresh PlaceIndex lists that seed
 * AvailablePlaces with each island's initial Open state. Failed lookups log an error and return a
 * fallback value rather than null.
 */
using System;
using System.Collections.Generic;
using Survival.Activities;
using Survival.Models;
using Survival.Islands.Data;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data 
{
    [CreateAssetMenu(menuName = "Islands/IslandsSystem", fileName = "IslandsSystem")]
    public class IslandsSystem : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_islands")] [SerializeField] private List<ModelIsland> _islands;

        public List<ModelIsland> Islands
        {
            get { return _islands; }
        }

        /// <summary>
        /// An unknown index falls back to the first row after logging. With an empty table,
        /// _islands[0] throws ArgumentOutOfRangeException.
        /// </summary>
        public ModelIsland GetModelIsland(Index island)
        {
            var target = _islands.Find(i => i.Island == island);
            if (target == null)
            {
                Debug.LogErrorFormat("[{0}] can't find model with index == {1}\nReturn first island.", GetType(), island);
                return _islands[0];
            }

            return target;
        }

        public List<ModelIsland> GetModelsIsland(string quest)
        {
            return _islands.FindAll(i => i.QuestForOpen == quest);
        }

        public int GetMaxIslands()
        {
            return _islands.Count;
        }

        /// <summary>
        /// Returns 0 when no row has this island, without logging.
        /// </summary>
        public int GetAnchor(Index island)
        {
            var target = _islands.Find(i => i.Island == island);
            return target != null ? target.Anchor : 0;
        }

        /// <summary>
        /// Gathers each distinct anchor among the region's rows, in first-seen order. For example,
        /// rows with anchors 4, 4 and 7 give [4, 7].
        /// </summary>
        public List<int> GetAnchorsFromRegion(int region)
        {
            var anchors = new List<int>();
            var target = _islands.FindAll(i => i.Region == region);
            foreach (var model in target)
            {
                var anchor = model.Anchor;
                if (anchors.Contains(anchor) == false)
                {
                    anchors.Add(anchor);
                }
            }

            return anchors;
        }

        /// <summary>
        /// Several islands can share an anchor. The region of the first matching row is returned,
        /// and 0 when none matches.
        /// </summary>
        public int GetRegion(int anchor)
        {
            var target = _islands.Find(i => i.Anchor == anchor);
            if (target == null)
            {
                Debug.LogErrorFormat("[{0}] can't find island with anchor = {1}", GetType(), anchor);
                return 0;
            }

            return target.Region;
        }

        /// <summary>
        /// Creates new PlaceIndex objects with zero visits each time it is called, so callers own
        /// them. An unknown anchor gives an empty list plus an error log.
        /// </summary>
        public List<PlaceIndex> GetIslandsFromAnchor(int anchor)
        {
            var islands = new List<PlaceIndex>();
            var target = _islands.FindAll(i => i.Anchor == anchor);
            if (target.Count == 0)
            {
                Debug.LogErrorFormat("[{0}] can't find island with anchor = {1}", GetType(), anchor);
                return islands;
            }

            foreach (var data in target)
            {
                var island = new PlaceIndex(uid : data.Island, open : data.Open);
                islands.Add(island);
            }

            return islands;
        }

        public override void Clear()
        {
            _islands.Clear();
        }
    }
}
