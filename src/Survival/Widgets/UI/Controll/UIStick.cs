/*
 * A virtual joystick: a press fixes the origin point, each drag moves the knob by its offset from
 * that point, clamped to the radius, and reports x and y to any listening callbacks, and a release
 * recentres the knob and reports zero on both axes.
 */
using System;
using Acme.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    public class UIStick : MonoBehaviour, IJoypad, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField] private RectTransform _stick;
        [SerializeField] private float _radius = 100f;

        private Action<float> _axisX;
        private Action<float> _axisY;
        private Vector2 _origin;
        /// <summary>
        /// Raised on each press, before any drag.
        /// </summary>
        public Action OnTouch;

        public void Listen(Action<float> x, Action<float> y)
        {
            _axisX = x;
            _axisY = y;
        }

        public void Unlisten()
        {
            _axisX = null;
            _axisY = null;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _origin = eventData.position;
            if (OnTouch != null)
                OnTouch();
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Dividing by the radius makes 1 the rim: with radius 100, a drag of (150, 0) gives
            // 1.5, normalizing cuts it to 1, and the knob sits at x 100.
            var offset = (eventData.position - _origin) / _radius;
            Set(offset.magnitude > 1f ? offset.normalized : offset);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopMove();
        }

        public void StopMove()
        {
            Set(Vector2.zero);
        }

        private void Set(Vector2 value)
        {
            _stick.anchoredPosition = value * _radius;
            if (_axisX != null)
                _axisX(value.x);
            if (_axisY != null)
                _axisY(value.y);
        }
    }
}
