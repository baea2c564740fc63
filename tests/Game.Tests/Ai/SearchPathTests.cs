/*
 * Tests two grid path searches on a small sbyte field, where -1 marks a blocked cell and 1 marks a
 * target. Field builds the shared layout, and each test searches from (0,0). AssertWalkable then
 * checks that every cell on the returned path is open and that each step moves one cell along x or
 * y. The second test closes the only gap and expects both searches to return null.
 */
using System.Collections.Generic;
using Survival.Ai.SearchPath.Algorithm;
using UnityEngine;
using Xunit;

namespace Game.Tests.Ai
{
    public class SearchPathTests
    {
        // x: a wall (-1) with one gap at its top; 1: the raft section that the shark looks for.
        //   y=2  _ _ _ _
        //   y=1  _ x _ _
        //   y=0  S x _ 1
        private static sbyte[,] Field()
        {
            // The array is indexed [x, y], so it has 4 columns and 3 rows; every cell left at 0 is
            // neither wall nor target.
            var field = new sbyte[4, 3];
            field[1, 0] = -1;
            field[1, 1] = -1;
            // This is the only cell holding 1, so it is the one FindClosest must end on.
            field[3, 0] = 1;
            return field;
        }

        private static void AssertWalkable(sbyte[,] field, List<Vector2Int> path)
        {
            for (var i = 0; i < path.Count; i++)
            {
                Assert.NotEqual(-1, field[path[i].x, path[i].y]);
                // A sqrMagnitude of 1 holds only for a one-cell step along x or y: a diagonal step
                // gives 2 and a repeated cell gives 0, so both fail.
                if (i > 0) Assert.Equal(1, (path[i] - path[i - 1]).sqrMagnitude);
            }
        }

        [Fact]
        public void SharkFindsTheClosestSectionAroundAWall()
        {
            var field = Field();

            // Column 1 is blocked at y 0 and 1, so any path to (3,0) must pass the gap at (1,2),
            // which the next asserts check.
            var path = Deikstra.FindClosest(field, new Vector2Int(0, 0), 1);

            Assert.Equal(new Vector2Int(0, 0), path[0]);
            Assert.Equal(new Vector2Int(3, 0), path[path.Count - 1]);
            Assert.Contains(new Vector2Int(1, 2), path);
            AssertWalkable(field, path);
        }

        [Fact]
        public void AStarTakesTheShortestWayAroundTheWallAndFailsWhenWalledIn()
        {
            var field = Field();

            var path = AStar.FindPath(field, new Vector2Int(0, 0), new Vector2Int(3, 0));

            // Worked: (0,0), (0,1), (0,2), (1,2), (2,2), then three steps down the right side to
            // (3,0) make 7 moves, which is 8 cells counting both ends.
            Assert.Equal(8, path.Count);
            AssertWalkable(field, path);

            // With (1,2) blocked too, column 1 is a full wall, so nothing from x 0 can reach x 2
            // or 3.
            field[1, 2] = -1;
            Assert.Null(AStar.FindPath(field, new Vector2Int(0, 0), new Vector2Int(3, 0)));
            Assert.Null(Deikstra.FindClosest(field, new Vector2Int(0, 0), 1));
        }
    }
}
