/*
 * Swaps the button's Image sprite between two serialized sprites and gates clicks on the same
 * flag, so while the deactivated sprite is shown, pointer clicks don't reach the base button's
 * handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    public class UISimpleInteractableButton : UISimpleButton
    {
        [SerializeField] private Sprite _active;
        [SerializeField] private Sprite _deactive;

        /// <summary>
        /// Starts true, so clicks pass until SetSpriteDeactive is called.
        /// </summary>
        private bool _interactable = true;

        public void SetSpriteActive()
        {
            _interactable = true;
            GetComponent<Image>().sprite = _active;
        }

        public void SetSpriteDeactive()
        {
            _interactable = false;
            GetComponent<Image>().sprite = _deactive;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (_interactable)
                base.OnPointerClick(eventData);
        }
    }
}
