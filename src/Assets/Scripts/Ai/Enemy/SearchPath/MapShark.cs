/*
 * Plans a route for the shark over a grid built from the construction list. The constructor builds
 * the building map and resizes it into a second map that also covers the start point. It runs
 * Deikstra on that larger map for each priority value in turn, keeps only the part of the path
 * inside the building map, and records the construction at the building map's End as Goal.
 * GetRealPath then turns the kept path into world points on the y = 0 plane. If no priority value
 * gives a path, the constructor returns before CutPath and Goal stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Construct.Model;
using Survival.Ai.SearchPath.Algorithm;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Ai.SearchPath
{
    public class MapShark
    {
        private Map _mapBuilding;
        private Map _mapShark;
        /// <summary>
        /// Two name lists are passed to MapHelper.GenerateMap. FindPath tries target values from 1
        /// up to the number of lists, which here means 1 and then 2.
        /// </summary>
        private readonly List<string>[] _priority = new List<string>[2]
        {
            new List<string> {"ThatchFoundation"},
            new List<string>
            {
                "Flagpole",
                "Anchor",
                "Torchlight",
                "WoodenBarricade",
                "Engine",
                "LightingRod-2",
                "Noiser",
                "WoodenFence",
                "ChristmasFence1",
                "ChristmasFence2"
            }
        };

        public MapShark(List<ConstructionInstance> constructions, Vector3 start)
        {
            _mapBuilding = MapHelper.GenerateMap(constructions, _priority);
            var v2start = MapHelper.ToVector2Int(start);

            _mapShark = (Map) MapHelper.ResizeMapToPoint(_mapBuilding, v2start);

            if (!FindPath(v2start)) return;

            CutPath();
            Goal = constructions
                .Find(c => MapHelper.ToVector2Int(c.Section.Position) == _mapBuilding.End).gameObject;
        }

        public GameObject Goal { get; set; }

        public List<Vector3> GetRealPath()
        {
            List<Vector3> path = new List<Vector3>();
            Vector3 prev = Vector3.zero;
            Vector2Int prevVector2 = Vector2Int.zero;
            bool isFirst = true;
            foreach (Vector2Int m1 in _mapBuilding.Path)
            {
                Vector2Int node = _mapBuilding.ToReal(m1);
                Vector3 vector = ToVector3(node);
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    prev = ToVector3(prevVector2);
                    // Each point after the first moves to the world-space midpoint between its
                    // cell and the previous cell. Cells at (0,0), (2,0) and (2,2) give (0,0,0),
                    // (1,0,0) and (2,0,1).
                    vector = ((vector - prev) / 2f) + prev;
                }
                path.Add(vector);
                prevVector2 = node;
            }

            // After the loop, prev holds the world position of the second-to-last cell, which is
            // the same value computed as penult below.
            if (_mapBuilding.Path.Count < 2) return path;

            Vector2Int penult = _mapBuilding.Path[_mapBuilding.Path.Count - 2];

            return RoundOfPath(ref path, prev, ToVector3(_mapBuilding.ToReal(penult)));
        }

        private Vector3 ToVector3(Vector2Int vector) => new Vector3(vector.x, 0, vector.y);

        private List<Vector3> RoundOfPath(ref List<Vector3> path, Vector3 target, Vector3 penult)
        {
            if (path.Count < 2) return path;

            Vector3 end = path.Last();
            // Continuing the example: end is (2,0,1). The second-to-last point (1,0,0) gains 0.75
            // of the offset to the penultimate cell (2,0,0), plus half of (2,0,0) minus end, and
            // ends at (1.75,0,-0.5).
            Vector3 vector3 = (penult - path[path.Count - 2]) * 0.75f;
            path[path.Count - 2] = path[path.Count - 2] + vector3 + ((target - end) / 2f);

            return path;
        }

        private bool FindPath(Vector2Int start)
        {
            int i = 0;
            _mapShark.Start = start;
            Vector2Int startMap2 = _mapShark.ToMap(start);
            do
            {
                // i starts at 1, so value 0, the value Deikstra walks through, is never a target.
                // The loop stops at the first value that gives a path.
                i++;
                _mapShark.Path = Deikstra.FindClosest(_mapShark.Nodes, startMap2, i);
            } while (_mapShark.Path == null && _priority.Length > i);
            
            return _mapShark.Path != null;
        }

        private void CutPath()
        {
            bool inTown = false;
            var vector2Path = new List<Vector2Int>();
            foreach (Vector2Int item in _mapShark.Path)
            {
                Vector2Int realPath = _mapShark.ToReal(item);

                Vector2Int? find = null;
                // Leading cells outside the building map are dropped. Once one cell lies inside,
                // it and every later cell are kept in building-map coordinates without further
                // checks.
                if (!inTown)
                {
                    find = MapHelper.ItInMap(_mapBuilding, realPath);
                    inTown = find != null;
                    if (!inTown) continue;
                }

                if (find == null)
                    find = _mapBuilding.ToMap(realPath);
                vector2Path.Add((Vector2Int) find);
            }

            _mapBuilding.Path = vector2Path;
        }
    }
}
