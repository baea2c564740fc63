/*
 * Handles pinch zoom for the map camera, which it takes from the injected map window view, and
 * exposes a border factor that follows the current zoom. In each LateUpdate with exactly two
 * touches, the orthographic size changes by a tenth of the change in finger distance and is
 * clamped to the zoom range.
 */
using Survival.GlobalMap.MapView.MapWindowView;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView.MapWindowInterface
{
    public class UIMapMover : MonoBehaviour
    {
        [SerializeField] 
        private Camera _camera;

        [SerializeField] private Vector2[] _koefBorder;
        [SerializeField] private int _zoomMax = 280;
        [SerializeField] private int _zoomMin = 120;

        [Inject]
        private readonly MapWindowView01 _mapWindowView = null;

        public Vector2 KoefBorder
        {
            get
            {
                // Normalized zoom: size 200 with range 120 to 280 gives 0.5, the midpoint of the
                // two border factors. _koefBorder needs at least two entries.
                var koef = (SizeView - _zoomMin) / (_zoomMax - _zoomMin);
                return Vector2.Lerp(_koefBorder[0], _koefBorder[1], koef);
            }
        }

        public float SizeView
        {
            get
            {
                if (Camera == null)
                {
                    Debug.LogErrorFormat("[{0}]| Camera == null\n", GetType());
                    // Without a camera, an error is logged and 1 is returned.
                    return 1f;
                }

                return Camera.orthographicSize;
            }
        }

        private Camera Camera => _mapWindowView == null ? null : _mapWindowView.GetCamera();

        private Other.UIMapButton _button;

        private void Start()
        {
            _camera = Camera;
        }

        private void LateUpdate()
        {
            if (Input.touchCount == 2)
            {
                var touch0 = Input.GetTouch(0);
                var touch1 = Input.GetTouch(1);

                var touch0Prev = touch0.position - touch0.deltaPosition;
                var touch1Prev = touch1.position - touch1.deltaPosition;

                var prevMagnitude = (touch0Prev - touch1Prev).magnitude;
                var currentMagnitude = (touch0.position - touch1.position).magnitude;

                // Fingers moving from 300 to 200 pixels apart give diff 100, so the size grows by
                // 10 and the view zooms out.
                var diff = prevMagnitude - currentMagnitude;

                Camera.orthographicSize += diff * 0.1f;
                Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize, _zoomMin, _zoomMax);
            }
        }
    }
}
