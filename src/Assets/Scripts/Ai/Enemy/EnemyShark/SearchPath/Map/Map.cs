/*
 * Grid map that also tracks a path and a start cell for text rendering. The path, end and start
 * are kept in grid coordinates, while End and Start give real coordinates by adding the base Shift
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Ai.SearchPath
{
    public class Map : MapBase
    {
        private List<Vector2Int> _path;
        private Vector2Int? _end;
        private Vector2Int? _start;
        
        public Map(Vector2Int shift, Vector2Int size) : base(shift, size)
        {
            Path = new List<Vector2Int>();
            _start = null;
        }

        public List<Vector2Int> Path
        {
            get => _path;
            // A null or empty path leaves the previous end untouched; otherwise the last path cell
            // becomes the end.
            set
            {
                _path = value;
                if (_path == null || _path.Count <= 0) return;
                
                _end = _path.Last();
            }
        }
        
        public Vector2Int? End
        {
            get => _end.HasValue ? ToReal(_end.Value) : _end;
        }

        public Vector2Int? Start
        {
            get => _start.HasValue ? ToReal(_start.Value) : _start;
            set
            {
                if (!value.HasValue)
                {
                    _start = null;
                    return;
                }
                
                // Stored shifted into grid space, so the Start getter returns the same real point
                // that was set.
                _start = ToMap(value.Value);
            }
        }

        protected override string NodeToString(Vector2Int point)
        {
            sbyte node = Nodes[point.x, point.y];
            int inPath = Path.FindIndex(p => p == point);
            if (inPath != -1)
            {
                Vector2Int pathPoint = Path[inPath];
                // The end cell shows its own glyph followed by the target glyph, without the
                // trailing space that other cells get.
                if (_end != null && pathPoint == _end.Value)
                {
                    return GetNode(node) + GetNode(TARGET);
                }
                node = PATH;
            }

            if (_start != null && _start.Value == point)
            {
                node = START;
            }
            
            return NodeText(node);
        }
    }
}
