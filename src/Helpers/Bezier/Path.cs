/*
 * Keeps 2D control points as a chain of cubic Bezier segments that share their end points (points
 * 0–3, 3–6 and so on). It samples the chain into a polyline, then walks it and emits a point every
 * spacing units of length.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Helpers.Bezier
{
    [System.Serializable]
    public class Path
    {
        [SerializeField] private List<Vector2> _points = new List<Vector2>();

        public Vector2[] CalculateEvenlySpacedPoints(float spacing, float resolution = 1)
        {
            // Each segment is sampled in this many steps. For example, resolution 1 gives 10,
            // resolution 0.05 gives ceil(0.5) = 1, and zero or negative resolution still gives 1.
            var steps = Mathf.Max(1, Mathf.CeilToInt(resolution * 10));
            var line = new List<Vector2>();
            // Each segment needs four points. Fewer than four points give an empty result, and
            // trailing points that do not complete a segment are ignored.
            for (var i = 0; i + 3 < _points.Count; i += 3)
            {
                // After the first segment, t = 0 is skipped because it equals the previous
                // segment's end.
                for (var step = line.Count == 0 ? 0 : 1; step <= steps; step++)
                {
                    line.Add(Curve(i, (float) step / steps));
                }
            }

            var result = new List<Vector2>();
            var along = 0f;
            for (var i = 1; i < line.Count; i++)
            {
                var length = Vector2.Distance(line[i - 1], line[i]);
                // Spacing must be above zero for this loop to end. A zero-length piece adds
                // nothing.
                for (; along < length; along += spacing)
                {
                    result.Add(Vector2.Lerp(line[i - 1], line[i], along / length));
                }

                // The leftover distance carries into the next piece. For example, with spacing 1
                // and a piece of length 2.5, points land at 0, 1 and 2, and 0.5 carries over.
                along -= length;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Evaluates one cubic segment by repeated linear interpolation, with t from 0 to 1.
        /// </summary>
        private Vector2 Curve(int start, float t)
        {
            var a = Vector2.Lerp(_points[start], _points[start + 1], t);
            var b = Vector2.Lerp(_points[start + 1], _points[start + 2], t);
            var c = Vector2.Lerp(_points[start + 2], _points[start + 3], t);
            return Vector2.Lerp(Vector2.Lerp(a, b, t), Vector2.Lerp(b, c, t), t);
        }
    }
}
