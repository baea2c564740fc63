/*
 * Runs a breadth-first search from start for the nearest cell whose value equals goal, moving only
 * through cells of value 0. It returns the path with both ends, or null if no such cell is
 * reached.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Survival.Ai.SearchPath.Algorithm
{
    public static class Deikstra
    {
        public static List<Vector2Int> FindClosest(
            sbyte[,] field,
            Vector2Int start,
            int goal)
        {
            Collection<Node> openSet = new Collection<Node>();
            Collection<Node> closedSet = new Collection<Node>();
            Node path = new Node()
            {
                Position = start,
                CameFrom = null,
                PathLengthFromStart = 0
            };
            openSet.Add(path);
            while (openSet.Count > 0)
            {
                // Taking the first node makes the open list a queue. Every step costs 1, so cells
                // come out in order of step count and the first matching cell is a closest one.
                Node currentNode = openSet.First();
                Vector2Int currentPos = currentNode.Position;
                // A cell whose value is neither goal nor 0 is dequeued but never expanded, so
                // other marked cells block the search. If the start cell is such a cell, the
                // search ends at once and returns null.
                int prior = field[currentPos.x, currentPos.y];
                if (prior == goal)
                {
                    return AStar.GetPathForNode(currentNode);
                }

                openSet.Remove(currentNode);
                closedSet.Add(currentNode);

                if (prior == 0)
                {
                    // The goal position only feeds the heuristic, and this search never reads the
                    // heuristic, so Vector2Int.zero is enough.
                    Collection<Node> n = AStar.GetNeighbours(currentNode, Vector2Int.zero, field);
                    foreach (Node neighbour in n)
                    {
                        if (closedSet.Count(node => node.Position == neighbour.Position) > 0)
                            continue;
                        Node openNode = openSet.FirstOrDefault(node => node.Position == neighbour.Position);
                        if (openNode == null)
                            openSet.Add(neighbour);
                        else if (openNode.PathLengthFromStart > neighbour.PathLengthFromStart)
                        {
                            openNode.CameFrom = currentNode;
                            openNode.PathLengthFromStart = neighbour.PathLengthFromStart;
                        }
                    }
                }
            }
            return null;
        }
    }
}
