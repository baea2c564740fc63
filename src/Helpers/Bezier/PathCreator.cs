using UnityEngine;

namespace Helpers.Bezier
{
    public class PathCreator : MonoBehaviour
    {
        public Path Path = new Path(Vector2.zero);

        public virtual void Paint()
        {
        }

        public virtual void Clear()
        {
        }
    }
}
