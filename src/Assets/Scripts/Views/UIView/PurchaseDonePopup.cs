/*
 * A sliding popup that confirms a purchase, showing the item's icon, amount and name plus an
 * optional dublon mark, and offering OK and close buttons.
 */
using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class PurchaseDonePopup : SlidingWindowPrefab
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _amount;
        [SerializeField] private Text _name;
        [SerializeField] private GameObject _dublon;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;

        public void Listen(Action onOk, Action onClose)
        {
            _okButton.Listen(onOk);
            _closeButton.Listen(onClose);
            // The close button and the window's own close path both invoke onClose.
            ListenClose(onClose);
        }

        /// <summary>
        /// Only the button listeners are cleared here.
        /// </summary>
        public override void Unlisten()
        {
            _okButton.Unlisten();
            _closeButton.Unlisten();
        }

        // Dublons bought for money show their dublon mark; a thing shows its name.
        public void Set(string icon, float amount, bool isDublons, string name)
        {
            _icon.SetSprite(icon);
            // The amount uses the float's default text form, so 5 shows "x5" and 2.5 shows "x2.5".
            _amount.text = "x" + amount;
            _dublon.SetActive(isDublons);
            _name.text = name;
        }
    }
}
