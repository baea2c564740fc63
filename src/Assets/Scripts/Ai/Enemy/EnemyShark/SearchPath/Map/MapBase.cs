/*
 * Holds an sbyte grid indexed [x, y] and placed in the world by Shift, converts between real and
 * grid coordinates, and renders the grid as text. Subclasses change the text of each cell by
 * overriding NodeToString.
 */
using System;
using UnityEngine;

namespace Survival.Ai.SearchPath
{
    public class MapBase
    {
        protected const int START = 9;
        protected const int PATH = 6;
        protected const int TARGET = 8;
        
        public MapBase(Vector2Int shift, Vector2Int size)
        {
            Shift = shift;
            Nodes = new sbyte[size.x, size.y];
        }

        public Vector2Int Shift { get; private set; }
        public sbyte[,] Nodes { get; set; }

        /// <summary>
        /// Read from the array on each call, so assigning a new Nodes array changes Size too.
        /// </summary>
        public Vector2Int Size
        {
            get
            {
                var size = new Vector2Int(Nodes.GetLength(0), Nodes.GetLength(1));

                return size;
            }
        }

        /// <summary>
        /// Example: with Shift (3, -2), real (5, 0) maps to grid (2, 2), and ToReal maps it back.
        /// </summary>
        public Vector2Int ToMap(Vector2Int vector)
        {
            return vector - Shift;
        }

        public Vector2Int ToReal(Vector2Int vector)
        {
            return vector + Shift;
        }

        public override string ToString()
        {
            return ToString(NodeToString);
        }

        private string ToString(Func<Vector2Int, string> nodeText)
        {
            string output = string.Empty;
            // Rows run from the highest y down, so the top of the output is the top of the grid.
            // Each row starts with its real y label, printed without sign because of Math.Abs.
            for (var y = Nodes.GetLength(1) - 1; y >= 0; y--)
            {
                output += Math.Abs(Shift.y + y) + " ";
                for (var x = 0; x < Nodes.GetLength(0); x++)
                {
                    var point = new Vector2Int(x, y);
                    output += nodeText(point);
                }
                output += "\n";
            }
            
            
            // Footer of real x labels: Shift.x -1 with width 3 gives "_ 1 0 1 ".
            output += "_ ";
            for (var i = 0; i < Nodes.GetLength(0); i++)
            {
                output += Math.Abs(Shift.x + i) + " ";
            }

            return $"shift {Shift} \n{output}";
        }

        protected virtual string NodeToString(Vector2Int point)
        {
            sbyte node = Nodes[point.x, point.y];

            return NodeText(node);
        }

        protected static string NodeText(int node)
        {
            return GetNode(node) + " ";
        }

        protected static string GetNode(int node)
        {
            // 0 and -1 get fixed glyphs, the three marker constants get a letter or sign, and any
            // other value prints as its number.
            switch (node)
            {
                case 0: return "_";
                case -1: return "x";
                case START: return "A";
                case PATH: return "-";
                case TARGET: return "+";
                default:
                    return node.ToString();
            }
        }
    }
}
