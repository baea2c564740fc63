/*
 * Search node used by both grid searches: a grid position, the step count from the start, a parent
 * link and a heuristic estimate.
 */
using UnityEngine;

namespace Survival.Ai.SearchPath.Algorithm
{
    public class Node
    {
        public Vector2Int Position { get; set; }

        public int PathLengthFromStart { get; set; }

        public Node CameFrom { get; set; }

        public int HeuristicEstimatePathLength { get; set; }

        public int EstimateFullPathLength
        {
            // Cost so far plus the estimate: 3 steps taken and 5 estimated give 8.
            get { return this.PathLengthFromStart + this.HeuristicEstimatePathLength; }
        }
    }
}
