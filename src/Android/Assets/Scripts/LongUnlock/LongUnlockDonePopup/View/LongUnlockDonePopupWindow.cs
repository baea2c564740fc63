/*
 * Sliding popup view that shows a finished lock's header, description and dublon amount.
 */
using System;
using Survival.Widgets.UI.Button;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;

namespace InteractionObjects.LongUnlock
{
    public class LongUnlockDonePopupWindow : SlidingWindowPrefab
    {
        [SerializeField]
        private UISimpleButton[] _closeButtons;
        [SerializeField]
        private Text _header;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private Text _amountDublonsText;

        public void Set(string header, string description, int dublons)
        {
            _header.text = header;
            _description.text = description;
            _amountDublonsText.text = dublons.ToString();
        }

        /// <summary>
        /// Every close button gets the same callback, so any of them closes the popup through the
        /// caller's handler.
        /// </summary>
        public void Listen(Action onClose)
        {
            foreach (var button in _closeButtons)
            {
                button.Listen(onClose);
            }
        }

        /// <summary>
        /// Detaches the handler from every close button.
        /// </summary>
        public override void Unlisten()
        {
            foreach (var button in _closeButtons)
            {
                button.Unlisten();
            }
        }
    }
}
