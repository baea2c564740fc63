/*
 * Finds a shortest four-way path on an sbyte grid where cells holding -1 are walls and every other
 * value can be walked. It returns the cells from start to goal inclusive, or null when the goal
 * can't be reached. FindPath keeps an open and a closed node list, and each round it expands the
 * open node with the lowest EstimateFullPathLength. GetNeighbours builds the candidate nodes one
 * step on, and GetPathForNode follows CameFrom links back to the start. Deikstra also calls these
 * two public helpers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Survival.Ai.SearchPath.Algorithm
{
    public static class AStar
    {
        public static List<Vector2Int> FindPath(
            sbyte[,] field,
            Vector2Int start,
            Vector2Int goal)
        {
            Collection<Node> openSet = new Collection<Node>();
            Collection<Node> closedSet = new Collection<Node>();
            Node path = new Node()
            {
                Position = start,
                CameFrom = null,
                PathLengthFromStart = 0,
                HeuristicEstimatePathLength = GetHeuristicPathLength(start, goal)
            };
            openSet.Add(path);
            while (openSet.Count > 0)
            {
                // The whole open list is sorted every round to pick the lowest cost plus estimate.
                // OrderBy is stable, so ties go to the node added earliest.
                Node currentNode =
                    openSet.OrderBy(node => node.EstimateFullPathLength).First();
                if (currentNode.Position == goal)
                {
                    return GetPathForNode(currentNode);
                }
                openSet.Remove(currentNode);
                closedSet.Add(currentNode);
                foreach (Node neighbour in GetNeighbours(currentNode, goal, field))
                {
                    // A position that was already expanded is never reopened, even when this route
                    // to it is shorter.
                    if (closedSet.Count(node => node.Position == neighbour.Position) > 0)
                        continue;
                    // Nodes are matched by position, because GetNeighbours creates a new Node
                    // object on every visit.
                    Node openNode = openSet.FirstOrDefault(node => node.Position == neighbour.Position);
                    if (openNode == null)
                        openSet.Add(neighbour);
                    else if (openNode.PathLengthFromStart > neighbour.PathLengthFromStart)
                    {
                        // A cheaper route to a cell that is still open updates the existing node
                        // in place, changing its parent and cost instead of adding a second node.
                        openNode.CameFrom = currentNode;
                        openNode.PathLengthFromStart = neighbour.PathLengthFromStart;
                    }
                }
            }
            return null;
        }

        private static int GetDistanceBetweenNeighbours()
        {
            return 1;
        }

        private static int GetHeuristicPathLength(Vector2Int from, Vector2Int to)
        {
            // This is the straight-line distance rounded to an int. From (0,0) to (3,4) it gives
            // 5, and from (0,0) to (1,1) it gives 1.41, rounded to 1.
            return Mathf.RoundToInt((from - to).magnitude);
        }

        public static Collection<Node> GetNeighbours(
            Node pathNode,
            Vector2Int goal,
            sbyte[,] field)
        {
            Collection<Node> result = new Collection<Node>();
            Vector2Int[] neighbourNodes = new Vector2Int[]
            {
                new Vector2Int(pathNode.Position.x + 1, pathNode.Position.y),
                new Vector2Int(pathNode.Position.x - 1, pathNode.Position.y),
                new Vector2Int(pathNode.Position.x, pathNode.Position.y + 1),
                new Vector2Int(pathNode.Position.x, pathNode.Position.y - 1)
            };
            foreach (Vector2Int neighbourNode in neighbourNodes)
            {
                // x indexes the first dimension and y the second. The bounds are checked before
                // the array is read, so cells on the edge get fewer neighbours.
                if (neighbourNode.x >= 0 &&
                    neighbourNode.x < field.GetLength(0) &&
                    neighbourNode.y >= 0 &&
                    neighbourNode.y < field.GetLength(1) && 
                    field[neighbourNode.x, neighbourNode.y] != -1)
                {
                    var node = new Node()
                    {
                        Position = neighbourNode,
                        CameFrom = pathNode,
                        PathLengthFromStart = pathNode.PathLengthFromStart + GetDistanceBetweenNeighbours(),
                        HeuristicEstimatePathLength = GetHeuristicPathLength(neighbourNode, goal)
                    };
                    result.Add(node);
                }
            }
            return result;
        }

        public static List<Vector2Int> GetPathForNode(Node pathNode)
        {
            List<Vector2Int> result = new List<Vector2Int>();
            Node currentNode = pathNode;
            // Following CameFrom yields positions from the goal back to the start, so the list is
            // reversed afterwards to run from start to goal.
            for (; currentNode != null;
                currentNode = currentNode.CameFrom)
            {
                result.Add(currentNode.Position);
            }
            result.Reverse();
            return result;
        }
    }
}
