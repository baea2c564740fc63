/*
 * Turns touch drags into two axis callbacks every LateUpdate. While a drag event is held, its
 * delta is scaled by 0.1 and the sensitivity; for example, delta.x 20 with sensitivity 0.3 sends
 * 0.6. Without one, zeros are sent each frame. OnDrag stores the event, while OnEndDrag, StopMove
 * and focus loss drop it. OnActivityPresed fires OnTouch and sets the sensitivity, forcing 1 when
 * the event is null.
 */
using System;
using Acme.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll {
    public class UITouchpad : MonoBehaviour, IJoypad, IDragHandler, IEndDragHandler {
        private Action<float> _axisX;
        private Action<float> _axisY;

        private float _sens = 0.3f;
        private PointerEventData _eventData;
        public Action OnTouch;

        public void Listen(Action<float> X, Action<float> Y) {
            _axisX = X;
            _axisY = Y;
        }

        public void Unlisten() {
            _axisX = null;
            _axisY = null;
        }

        public void OnActivityPresed(PointerEventData eventData, float sens) {
            if (OnTouch != null) {
                OnTouch();
            }

            _sens = eventData == null ? 1 : sens;
            _eventData = eventData;
        }

        public void SetSence(float sence) {
            _sens = sence;
        }

        private void LateUpdate() {
            if (_eventData != null) {
                Notify(_eventData.delta.x * 0.1f, _eventData.delta.y * 0.1f);
            }
            else {
                Notify(0, 0);
            }
        }

        private void Notify(float x, float y) {
            if (_axisX != null)
                _axisX(x * _sens);
            if (_axisY != null)
                _axisY(y * _sens);
        }

        public void StopMove() {
            _eventData = null;
            Notify(0, 0);
        }

        public void OnDrag(PointerEventData eventData) {
            _eventData = eventData;
        }

        public void OnEndDrag(PointerEventData eventData) {
            _eventData = null;
        }

        private void OnApplicationFocus(bool hasFocus) {
            if (!hasFocus) {
                StopMove();
            }
        }
    }
}
