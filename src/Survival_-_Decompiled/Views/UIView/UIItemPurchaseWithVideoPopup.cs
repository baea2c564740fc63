/*
 * Sliding popup for getting items with a video, with coins or through the shop, listing the
 * required ingredients in fixed slots. Listen moves the popup to the end of its siblings and wires
 * all four buttons, and Unlisten clears them. SetCells shows one slot per ingredient and hides the
 * rest.
 */
using System;
using System.Collections.Generic;
using Survival.Widgets.UI.Button;
using Things.Models;
using Acme.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIItemPurchseWithVideoPopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _cost;
        [SerializeField] private UISimpleButton _videoButton;
        [SerializeField] private UISimpleButton _coinsButton;
        [SerializeField] private UISimpleButton _shopButton;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private Text _description;
        [SerializeField] private UIUpgradableResultSlot[] _cells;

        public void Listen(Action onVideo, Action onCoins, Action onClose, Action onShop)
        {
            // As the last sibling, the popup draws above other windows under the same parent.
            transform.SetAsLastSibling();
            _videoButton.Listen(onVideo);
            _coinsButton.Listen(onCoins);
            _closeButton.Listen(onClose);
            _shopButton.Listen(onShop);
        }

        public override void Unlisten()
        {
            _videoButton.Unlisten();
            _coinsButton.Unlisten();
            _shopButton.Unlisten();
            _closeButton.Unlisten();
        }

        public void SetCost(int cost)
        {
            _cost.text = cost.ToString();
            // Setting a cost also deactivates the coins button.
            GameObjectHelpers.Deactivate(_coinsButton);
        }

        public void SetVisibleVideoButton(bool visible)
        {
            _videoButton.gameObject.SetActive(visible);
        }

        public void SetCells(List<Ingredient> items)
        {
            for (int i = 0; i < _cells.Length; i++)
            {
                // Ingredients beyond the number of slots are not shown; for example, 2 items and 4
                // slots shows only slots 0 and 1.
                _cells[i].gameObject.SetActive(i < items.Count);

                if (i < items.Count)
                {
                    _cells[i].Set(items[i].Item, items[i].Amount, false);
                }
            }
        }

        public void SetDescription(string text)
        {
            _description.text = text;
        }
    }
}
