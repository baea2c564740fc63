/*
 * Popup with play and close buttons; Listen wires the close action to both the close button and
 * the base window's close handling, and Unlisten unhooks both buttons.
 */
using System;
using UnityEngine;
using Survival.Widgets.UI.Button;
using Survival.Views.UIView;
using Acme.Gui.Interfaces;

namespace Survival.Views
{
    public class SandboxWindow : SlidingWindowPrefab, IPopUp
    {
        [SerializeField]
        private UISimpleButton _playButton;
        [SerializeField]
        private UISimpleButton _closeButton;

        public void Listen(Action onClose, Action onPlay)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
            _playButton.Listen(onPlay);
        }
        
        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _playButton.Unlisten();
        }
    }
}
