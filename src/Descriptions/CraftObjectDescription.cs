/*
 * Turns a held press into a description click. A pointer down records the time and arms a pending
 * click, and release disarms it. Each frame checks whether the press has lasted _longTapTime
 * seconds and, if so, fires the inherited Click once. Plain taps do nothing because OnPointerClick
 * is left empty.
 */
using InteractableDescription.Test;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InteractableDescription.Views
{
    public class CraftObjectDescription : ItemObjectDescription, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private float _longTapTime = 1.0f;

        private float _pressTime;
        private bool _needClick;

        public override void OnPointerClick (PointerEventData eventData)
        {
        }

        public void OnPointerDown (PointerEventData eventData)
        {
            _pressTime = Time.time;
            _needClick = true;
        }

        public void OnPointerUp (PointerEventData eventData)
        {
            _needClick = false;
        }

        private void Update ()
        {
            // With the default 1.0 s, a press at Time.time 5.0 fires on the first frame at or
            // after 6.0. Clearing _needClick stops it from firing again while the press is still
            // held.
            if (_pressTime + _longTapTime <= Time.time && _needClick) {
                Click ();
                _needClick = false;
            }
        }
    }
}
