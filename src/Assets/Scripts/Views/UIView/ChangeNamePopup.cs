/*
 * A sliding popup that lets the player edit a name, then accept or cancel.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class ChangeNamePopup : SlidingWindowPrefab
    {
        [SerializeField] private InputField _name;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UISimpleButton _acceptButton;
        [SerializeField] private UISimpleButton _cancelButton;

        public void Listen(Action onClose, Action<string> onAccept, Action onCancel, string name)
        {
            // The field is prefilled with the current name each time Listen is called.
            _name.text = name;
            _closeButton.Listen(onClose);
            // The lambda reads the field when the button is clicked, so onAccept gets the edited
            // text rather than the initial name.
            _acceptButton.Listen(() => onAccept(_name.text));
            _cancelButton.Listen(onCancel);
            // onClose is wired to both the close button and the window's own close path.
            ListenClose(onClose);
        }

        /// <summary>
        /// Only the three buttons are cleared; the close path wired through ListenClose is not
        /// undone here.
        /// </summary>
        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _acceptButton.Unlisten();
            _cancelButton.Unlisten();
        }
    }
}
