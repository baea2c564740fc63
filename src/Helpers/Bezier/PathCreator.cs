/*
 * A component that owns a Path and offers empty Paint and Clear methods for subclasses to
 * override.
 */
using UnityEngine;

namespace Helpers.Bezier
{
    public class PathCreator : MonoBehaviour
    {
        public Path Path = new Path();

        public virtual void Paint()
        {
        }

        public virtual void Clear()
        {
        }
    }
}
