using System.Collections.Generic;
using UnityEngine;

namespace Helpers.Bezier
{
    [System.Serializable]
    public class Path
    {
        [SerializeField] private List<Vector2> _points;

        public Path(Vector2 centre)
        {
            _points = new List<Vector2>
            {
                centre + Vector2.left, centre + (Vector2.left + Vector2.up) * 0.5f,
                centre + (Vector2.right + Vector2.down) * 0.5f, centre + Vector2.right
            };
        }

        private static Vector2 Point(Vector2 a, Vector2 b, Vector2 c, Vector2 d, float t)
        {
            float u = 1 - t;
            return u * u * u * a + 3 * u * u * t * b + 3 * u * t * t * c + t * t * t * d;
        }

        public Vector2[] CalculateEvenlySpacedPoints(float spacing, float resolution = 1)
        {
            var result = new List<Vector2> { _points[0] };
            Vector2 previous = _points[0];
            float sinceLast = 0;
            for (int i = 0; i + 3 < _points.Count; i += 3)
            {
                Vector2 a = _points[i], b = _points[i + 1], c = _points[i + 2], d = _points[i + 3];
                float length = Vector2.Distance(a, d) + (Vector2.Distance(a, b) + Vector2.Distance(b, c) + Vector2.Distance(c, d)) * 0.5f;
                int divisions = Mathf.CeilToInt(length * resolution * 10);
                for (int s = 1; s <= divisions; s++)
                {
                    Vector2 point = Point(a, b, c, d, s / (float) divisions);
                    sinceLast += Vector2.Distance(previous, point);
                    while (sinceLast >= spacing)
                    {
                        float over = sinceLast - spacing;
                        Vector2 spaced = point + (previous - point).normalized * over;
                        result.Add(spaced);
                        sinceLast = over;
                        previous = spaced;
                    }
                    previous = point;
                }
            }
            return result.ToArray();
        }
    }
}
