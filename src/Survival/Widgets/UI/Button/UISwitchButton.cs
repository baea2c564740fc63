/*
 * Toggles between an on and an off GameObject and forwards pointer clicks to the base button only
 * while the state is on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Button
{
    public class UISwitchButton : UISimpleButton
    {
        [SerializeField] private GameObject _on;
        [SerializeField] private GameObject _off;

        /// <summary>
        /// Starts on, but the two objects stay as laid out in the scene until Set runs.
        /// </summary>
        private bool _state = true;

        public void Set(bool state)
        {
            _state = state;
            _on.SetActive(state);
            _off.SetActive(!state);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (_state)
                base.OnPointerClick(eventData);
        }
    }
}
