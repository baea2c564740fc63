/*
 * Sliding popup with a header, a description and an OK button whose label Refresh sets. Listen and
 * Unlisten wire and clear the OK and close buttons.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIGoToStatusStoragePopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _description;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private Text _buttonText;

        public void Listen(Action onOk, Action onClose)
        {
            _okButton.Listen(onOk);
            _closeButton.Listen(onClose);   
            // The same onClose also runs from the base window's close handling, not only from the
            // close button.
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }

        public void Refresh(string header, string description, string button)
        {
            _header.text = header;
            _description.text = description;
            _buttonText.text = button;
        }
    }
}
