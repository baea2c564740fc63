/*
 * Builds a search grid from constructions. Only constructions whose section y is at or below 0
 * count, and their x and z are truncated to integer cells. GenerateMap sizes an empty map to the
 * bounding box of those cells, fills each cell with a priority taken from the uid lists, then pads
 * one cell on every side. ResizeMapToPoint grows a map to cover a point, and ItInMap tests a real
 * point against the grid.
 */
using System;
using System.Collections.Generic;
using Construct.Model;
using UnityEngine;

namespace Survival.Ai.SearchPath
{
    public static class MapHelper
    {
        public static Map GenerateMap(
            List<ConstructionInstance> constructions, List<string>[] priopity)
        {
            // With no qualifying construction the map is 0x0, and the loop below skips the same
            // entries, so no cell is indexed.
            var map = (Map)GetEmptyMap(constructions);
            var shift = (Vector2Int) map.Shift;
            foreach (ConstructionInstance construction in constructions)
            {
                if (construction == null) continue;
                
                Section section = construction.Section;
                Vector3 position = section.Position;
                if (position.y > 0) continue;
                
                int xMapPoint = (int)position.x - shift.x;
                int yMapPoint = (int)position.z - shift.y;
                
                sbyte curNode = map.Nodes[xMapPoint, yMapPoint];
                
                // A -1 cell is final: later constructions on the same cell cannot change it.
                if (curNode == -1) continue;
                
                sbyte nowNode = GetPriority(section.Element, priopity);
                
                // An element found in no list (-1) overrides any value. Otherwise a higher
                // priority replaces a lower one, so 3 replaces 1 but 1 does not replace 3.
                if (nowNode == -1 || nowNode > curNode)
                    map.Nodes[xMapPoint, yMapPoint] = nowNode;
            }
            // Adds a one-cell border: Shift (3, 4) with size (2, 2) becomes Shift (2, 3) with size
            // (4, 4), and the old cells are copied to offset (1, 1).
            map = (Map) ResizeMap(map,Vector2Int.one * -1, Vector2Int.one);
            return map;
        }
        
        public static MapBase ResizeMapToPoint(MapBase map, Vector2Int point)
        {
            Vector2Int start = map.Shift;
            // Example: Shift (0, 0), size (5, 5) and point (7, -2) give decrement (0, -2) and
            // increment (3, 0). The new map has Shift (0, -2) and size (8, 7), and the point lands
            // at grid (7, 0).
            Vector2Int decrement = point - start;
            decrement = Vector2Int.Min(decrement, Vector2Int.zero);
            
            Vector2Int size = map.Size + start;
            Vector2Int increment = point - size + Vector2Int.one;
            increment = Vector2Int.Max(increment, Vector2Int.zero);
            
            return ResizeMap(map, decrement, increment);
        }

        public static Vector2Int? ItInMap(Map map, Vector2Int real)
        {
            // Returns the grid point only when both components lie in 0..Size-1. Min against zero
            // catches negatives, and Max against Size-1 catches overflow.
            Vector2Int point = map.ToMap(real);
            Vector2Int min = Vector2Int.Min(Vector2Int.zero, point);
            if (min != Vector2Int.zero) return null;
            
            Vector2Int size = map.Size - Vector2Int.one;
            Vector2Int max = Vector2Int.Max(size, point);
            if (max != size) return null;
            
            return point;
        }

        private static MapBase ResizeMap(MapBase map, Vector2Int decrement, Vector2Int increment)
        {
            Vector2Int start = map.Shift + decrement;
            Vector2Int size = map.Size + increment - decrement;
            // Always builds a Map, even from a plain MapBase, which is what lets GenerateMap cast
            // the result.
            var newMap = new Map(start, size);
            
            // The offset is the negated decrement, so decrement (-1, -2) puts old cell (0, 0) at
            // (1, 2). The decrement must not be positive, or the copy runs outside the array.
            newMap.Nodes = CopyArray(map.Nodes, newMap.Nodes, decrement * -1);
            
            return newMap;
        }

        private static sbyte[,] CopyArray(sbyte[,] source, sbyte[,] destination, Vector2Int start)
        {
            for (var x = 0; x < source.GetLength(0); x++)
            {
                for (var y = 0; y < source.GetLength(1); y++)
                {
                    destination[x + start.x, y + start.y] = source[x, y];
                }
            }

            return destination;
        }

        private static MapBase GetEmptyMap(List<ConstructionInstance> constructions)
        {
            Vector2Int[] parameters = GetMapParameters(constructions);
            if (parameters == null || parameters.Length != 2)
            {
                return new Map(Vector2Int.zero, Vector2Int.zero);
            }

            Vector2Int start = parameters[0];
            Vector2Int size = parameters[1];
            return new Map(start, size);
        }

        private static Vector2Int[] GetMapParameters( List<ConstructionInstance> constructions)
        {
            Vector2Int? startPoint = null;
            Vector2Int? endPoint = null;
            
            foreach (ConstructionInstance construction in constructions)
            {
                if (construction == null) continue;
                if (construction.Section.Position.y > 0) continue;
                
                Vector2Int constructionPosition = ToVector2Int(construction);
                
                if (startPoint == null)
                {
                    startPoint = constructionPosition;
                    endPoint = startPoint;
                }

                startPoint = Vector2Int.Min(startPoint.Value, constructionPosition);
                endPoint = Vector2Int.Max(endPoint.Value, constructionPosition);
            }

            if (endPoint == null || startPoint == null) return null;
            Vector2Int? distance = endPoint - startPoint;
            // The size is inclusive: corners (-2, 1) and (3, 4) give size (6, 4).
            Vector2Int? size =  distance + Vector2Int.one;
            return new [] { startPoint.Value, size.Value};
        }

        private static sbyte GetPriority(string uid, List<string>[] priopity)
        {
            // Lists are checked in order and the first one holding the uid wins, giving its index
            // plus one, so values start at 1.
            for (byte p = 0; p < priopity.Length; p++)
            {
                if (priopity[p].Find( pp => pp.Equals(uid)) != null)
                    return (sbyte)(p + 1);
            }

            return -1;
        }

        public static Vector2Int ToVector2Int(Vector3 vector3)
        {
            // The int casts truncate toward zero, so -0.7 and 0.7 both fall in cell 0.
            return new Vector2Int((int)vector3.x, (int)vector3.z);
        }
        
        private static Vector2Int ToVector2Int(ConstructionInstance construction)
        {
            Vector3 position = construction.Section.Position;
            return ToVector2Int(position);
        }
    }
}
