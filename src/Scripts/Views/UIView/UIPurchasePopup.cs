/*
 * Popup confirming a finished purchase. SetIcon shows the bought icon, the quantity, and a message
 * for money, items or a superbox, and the OK and close buttons both close the popup through one
 * callback.
 */
using System;
using Acme.Gui;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIPurchasePopup : SlidingWindowPrefab
    {
        [SerializeField] private Image _bigIcon;
        [SerializeField] private Image _smallIcon;
        [SerializeField] private Text _quantityText;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private GameObject _textAboutMoney;
        [SerializeField] private GameObject _textAboutItems;
        [SerializeField] private GameObject _textAboutSuperboxItem;

        public void Listen(Action onClose)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
            _okButton.Listen(onClose);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }

        public void SetIcon(string icon, int quantity, bool isBig, bool isMoney, bool isSuperbox)
        {
            // Exactly one message shows, with superbox taking precedence: isMoney true and
            // isSuperbox true shows only the superbox text.
            _textAboutSuperboxItem.SetActive(isSuperbox);
            _textAboutMoney.SetActive(isMoney && !isSuperbox);
            _textAboutItems.SetActive(!isMoney && !isSuperbox);
            // isBig picks which of the two image slots is shown and receives the sprite.
            _bigIcon.gameObject.SetActive(isBig);
            _smallIcon.gameObject.SetActive(!isBig);

            if (isBig)
            {
                UISupport.SetSprite(_bigIcon, icon);
            }
            else
            {
                UISupport.SetSprite(_smallIcon, icon);
            }

            _quantityText.text = quantity.ToString();
            // A quantity of 0 hides the number.
            _quantityText.gameObject.SetActive(quantity != 0);
        }
    }
}
