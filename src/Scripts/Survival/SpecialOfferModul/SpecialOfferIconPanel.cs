/*
 * View with a main offer button and a new-year button that may be left unassigned. Listen attaches
 * the new-year handler only when both that button and the handler exist. Show always activates the
 * panel itself, then sets the visibility of each button separately.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferIconPanel : AbstractPanel
    {
        [SerializeField] private UISimpleButton _button;
        [SerializeField] private UISimpleButton _newYearButton;

        public bool IsActive => gameObject.activeSelf;

        public void Listen(Action onClick, Action onClickNewYear = null)
        {
            _button.Listen(onClick);
            if (_newYearButton != null && onClickNewYear != null)
            {
                _newYearButton.Listen(onClickNewYear);
            }
        }

        public void Unlisten()
        {
            _button.Unlisten();
            if (_newYearButton != null)
            {
                _newYearButton.Unlisten();
            }
        }

        public void Show(bool buttonVisible, bool newYearVisible)
        {
            if (gameObject == null)
            {
                return;
            }
            
            gameObject.SetActive(true);

            if (_button.gameObject != null)
            {
                _button.gameObject.SetActive(buttonVisible);
            }

            // _newYearButton is null-checked because it may be unassigned. _button is used without
            // that check, so it must be assigned.
            if (_newYearButton != null && _newYearButton.gameObject != null)
            {
                _newYearButton.gameObject.SetActive(newYearVisible);
            }
        }
    }
}
