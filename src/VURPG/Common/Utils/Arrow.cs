/*
 * Places this arrow on the edge of the _parent rectangle named by _orientation. Ticking _refresh
 * in the inspector re-runs the placement once, and Update clears the flag.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class Arrow : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _parent;
        [SerializeField]
        private Orientation _orientation;
        [SerializeField]
        private bool _refresh;
        
        private void Update()
        {
            if (_refresh)
            {
                _refresh = false;
                Show();
            }
        }

        public void Show()
        {
            if (_parent != null)
            {
                // Right or Left gives x of -1 or 1, Up or Down gives y of -1 or 1, and the offset
                // is subtracted below. For example, Right with sizeDelta (200, 100) moves the
                // arrow 100 units right of the parent's position; other values give 0.
                var orientation = new Vector3(_orientation == Orientation.Right ? -1 : (_orientation == Orientation.Left ? 1 : 0),
                    _orientation == Orientation.Up ? -1 : (_orientation == Orientation.Down ? 1 : 0), 0);
                var arrow = GetComponent<RectTransform>();
                var size = _parent.sizeDelta;
                arrow.position = _parent.position - new Vector3(size.x / 2 * orientation.x, size.y / 2 * orientation.y, 0);
            }
        }
    }
}
