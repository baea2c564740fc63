/*
 * Result window shown after a main box prize is opened. SetItem puts the won item and its count in
 * a single slot, and the again label can be shown with text or hidden. Listen routes the again
 * button and every close button to their callbacks until Unlisten clears them.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIMainBoxPrizeOpen : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton[] _closeButtons;
        
        [SerializeField] private UISimpleButton _againButton;
        [SerializeField] private Text _againText;
        
        [SerializeField] private UIUpgradableResultSlot _itemSlot;

        public void SetItem(Item item, int count)
        {
            _itemSlot.Set(item, count, false, -1);
        }

        public void SetAgainText(string text)
        {
            // Activates the label before writing, so text set after HideAgainText becomes visible
            // again.
            _againText.Activate();
            _againText.text = text;
        }

        public void HideAgainText()
        {
            _againText.Deactivate();
        }

        public void Listen(Action again, Action close)
        {
            _againButton.Listen(again);
            foreach (var button in _closeButtons)
            {
                button.Listen(close);
            }
        }

        public override void Unlisten()
        {
            _againButton.Unlisten();
            foreach (var button in _closeButtons)
            {
                button.Unlisten();
            }
        }
    }
}
