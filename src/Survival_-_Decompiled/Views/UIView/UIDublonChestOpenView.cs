/*
 * Chest popup with several close buttons that share one callback, a video button and a text label.
 * Listen and Unlisten wire and clear the same set of buttons.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIDublonChestOpenView : AbstractWindowPrefab
    {
        /// <summary>
        /// All entries receive the same close callback and are unlistened together.
        /// </summary>
        [SerializeField] private UISimpleButton[] _close;
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private Text _text;

        public void Listen(Action onClose, Action onVideo)
        {
            foreach (UISimpleButton button in _close)
            {
                button.Listen(onClose);
            }
            
            _video.Listen(onVideo);
        }

        public void SetText(string text)
        {
            _text.text = text;
        }

        public override void Unlisten()
        {
            foreach (UISimpleButton button in _close)
            {
                button.Unlisten();
            }

            _video.Unlisten();
        }
    }
}
