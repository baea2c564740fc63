/*
 * Destroys every child of a transform, in play mode or edit mode.
 */
using UnityEngine;

namespace Acme.Helpers
{
    public static class TransformHelpers
    {
        public static void DestroyChildren(this Transform transform)
        {
            var playMode = Application.isPlaying;

            while (transform.childCount != 0)
            {
                var child = transform.GetChild(0);
                
                if (playMode)
                {
                    // Destroy is deferred to the end of the frame, so the child is detached first;
                    // that lowers childCount at once and lets the loop move on.
                    child.parent = null;
                    Object.Destroy(child.gameObject);
                }
                else
                {
                    // Edit mode needs DestroyImmediate, which removes the child at once.
                    Object.DestroyImmediate(child.gameObject);
                }
            }
        }
    }
}
