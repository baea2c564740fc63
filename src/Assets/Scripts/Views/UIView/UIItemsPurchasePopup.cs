/*
 * Popup that asks the player to confirm a purchase: Refresh writes the price, and Listen wires the
 * yes, no and close buttons, sending every way of declining to the same callback.
 */
using System;
using Acme.Gui;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIItemsPurchasePopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _cost;
        [SerializeField] private UISimpleButton _yesButton;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UISimpleButton _noButton;

        public void Listen(Action onYes, Action onNo)
        {
            // Moves the popup to the end of its parent's children so it draws above its siblings.
            transform.SetAsLastSibling();
            _closeButton.Listen(onNo);
            _noButton.Listen(onNo);
            _yesButton.Listen(onYes);

            ListenClose(onNo);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _noButton.Unlisten();
            _yesButton.Unlisten();
        }

        public void Refresh(int cost)
        {
            _cost.text = cost.ToString();
        }
    }
}
