/*
 * Popup for a superbox: wires the close, open, go, free and dublon buttons to callbacks, shows the
 * button set that fits the box type, fills result slots with items, and sets header text and icon
 * by type. ShowOpenButton handles the buttons, while SetWindowByType handles the header and icon.
 * The close button array needs at least two entries, since ShowOpenButton uses the first two
 * directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.UI.Button;
using Survival.Views.UIView;
using Survival.Windows;
using Acme.Localization.Controllers;
using Acme.Gui.Interfaces;
using Other.UISupport;

namespace Survival.Views
{
    public class SuperboxWindow : SlidingWindowPrefab, IPopUp
    {
        [SerializeField]
        private UIUpgradableResultSlot[] _slots;

        [SerializeField]
        private UISimpleButton[] _closeButton;
        [SerializeField]
        private UISimpleButton _openButton;
        [SerializeField]
        private UISimpleButton _timerButton;
        [SerializeField]
        private UISimpleButton _goButton;
        [SerializeField]
        private UISimpleButton _freeButton;
        [SerializeField]
        private UISimpleButton _dublonButton;

        [SerializeField] 
        private Text _headerText;
        [SerializeField]
        private Image _icon;

        /// <summary>
        /// Text on the timer button, found on first need and then cached.
        /// </summary>
        private Text _timerText;

        [Zenject.Inject]
        private LocalizationManager _localization;

        public void Listen(Action onClose, Action onOpen, Action onGo, Action onFree, Action onDublon)
        {
            for (int i = 0; i < _closeButton.Length; i++)
            {
                _closeButton[i].Listen(onClose);
            }

            // The same close action also goes to the base window's close handling.
            ListenClose(onClose);
            _openButton.Listen(onOpen);
            _goButton.Listen(onGo);
            _freeButton.Listen(onFree);
            _dublonButton.Listen(onDublon);
        }

        public void ShowOpenButton(SuperboxManager.TypeSuperbox type, bool show, string timer)
        {
            // Starts with the first close button shown and the second hidden; the Free case then
            // hides the first too, leaving no close button.
            _closeButton[0].gameObject.SetActive(true);
            _closeButton[1].gameObject.SetActive(false);

            switch (type)
            {
                case SuperboxManager.TypeSuperbox.Free:
                    _openButton.gameObject.SetActive(false);
                    _timerButton.gameObject.SetActive(false);
                    _goButton.gameObject.SetActive(false);
                    _freeButton.gameObject.SetActive(true);
                    _dublonButton.gameObject.SetActive(false);
                    _closeButton[0].gameObject.SetActive(false);
                    break;

                case SuperboxManager.TypeSuperbox.Go:
                    _openButton.gameObject.SetActive(false);
                    _timerButton.gameObject.SetActive(false);
                    _goButton.gameObject.SetActive(true);
                    _freeButton.gameObject.SetActive(false);
                    _dublonButton.gameObject.SetActive(false);
                    break;

                // Chest shows the dublon button and leaves the open button as it was.
                case SuperboxManager.TypeSuperbox.Chest:
                    _goButton.gameObject.SetActive(false);
                    _freeButton.gameObject.SetActive(false);
                    _timerButton.gameObject.SetActive(false);
                    _dublonButton.gameObject.SetActive(true);
                    break;

                // Other types show the dublon button and, when show is false, the timer button
                // with the given text; show matters only here.
                default:
                    _goButton.gameObject.SetActive(false);
                    _freeButton.gameObject.SetActive(false);
                    _dublonButton.gameObject.SetActive(true);

                    _timerButton.gameObject.SetActive(!show);
                    if (!show)
                    {
                        if (_timerText == null)
                        {
                            _timerText = _timerButton.GetComponentInChildren<Text>();
                        }

                        _timerText.text = timer;
                    }

                    break;
            }
        }

        /// <summary>
        /// The timer button is not listened to in Listen, so only the other buttons are unhooked.
        /// </summary>
        public override void Unlisten()
        {
            for (int i = 0; i < _closeButton.Length; i++)
            {
                _closeButton[i].Unlisten();
            }

            _openButton.Unlisten();
            _goButton.Unlisten();
            _freeButton.Unlisten();
            _dublonButton.Unlisten();
        }

        public void Refresh(DefaultNamespace.ModernShop.ModernShopView.Thing[] items)
        {
            // Fills only as many slots as both arrays allow: 5 items with 3 slots sets 3, and
            // extra slots keep their old content.
            for (int i = 0; i < (items.Length <= _slots.Length ? items.Length : _slots.Length); i++)
            {
                _slots[i].Set(items[i].Item, 0, false, -1);
            }
        }

        public void SetWindowByType(SuperboxManager.TypeSuperbox type)
        {
            switch (type)
            {
                // Free and Go share the free header and icon; every other type gets the default
                // ones.
                case SuperboxManager.TypeSuperbox.Free:
                case SuperboxManager.TypeSuperbox.Go:
                    _headerText.text = _localization.Get("SuperboxFree", "Name", false).ToUpper();
                    _icon.SetSprite("gatchbox_03");
                    break;

                default:
                    _headerText.text = _localization.Get("Superbox", "Name", false).ToUpper();
                    _icon.SetSprite("gatchbox");
                    break;
            }
        }


    }
}
