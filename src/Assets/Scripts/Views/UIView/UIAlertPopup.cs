/*
 * A sliding alert popup showing a header and content, where both the OK and close buttons close
 * it.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIAlertPopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _content;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;

        public void Listen(Action onClose)
        {
            // OK and close run the same onClose, so the popup has no separate accept path.
            _okButton.Listen(onClose);
            _closeButton.Listen(onClose);
            ListenClose(onClose);
        }

        /// <summary>
        /// The close path wired through ListenClose is not undone here.
        /// </summary>
        public override void Unlisten()
        {
            _okButton.Unlisten();
            _closeButton.Unlisten();
        }

        public void Refresh(string header, string content)
        {
            _header.text = header;
            _content.text = content;
        }
    }
}
