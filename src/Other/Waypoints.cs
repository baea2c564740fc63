/*
 * Gives points evenly spaced on a horizontal circle around the origin and steps through them in a
 * loop.
 */
using UnityEngine;

namespace Other
{
    public class Waypoints : MonoBehaviour
    {
        [SerializeField] private int _count = 8;
        [SerializeField] private float _radius = 20f;

        private int _current;

        public Vector3 GetPoint(int index)
        {
            // For example, with 8 points and radius 20, index 2 sits at 90 degrees, giving (0, 0,
            // 20).
            var angle = index * Mathf.PI * 2f / _count;
            return new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * _radius;
        }

        public float GetRadius()
        {
            return _radius;
        }

        public Vector3 GetCurrentPoint()
        {
            return GetPoint(_current);
        }

        public Vector3 GetNextPoint()
        {
            // Wraps back to 0 after the last point; _count must be above zero.
            _current = (_current + 1) % _count;
            return GetCurrentPoint();
        }

        public void SetSizeArea(float radius)
        {
            _radius = radius;
        }
    }
}
