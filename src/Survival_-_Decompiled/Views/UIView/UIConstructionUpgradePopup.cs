/*
 * Popup that compares the current and next level icons of a construction and lists the ingredients
 * an upgrade needs, with cancel and upgrade buttons. Show first hides every ingredient slot, then
 * activates and fills one slot per item, so slots left from an earlier call never stay visible.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Models;
using Survival.Widgets.UI.Button;
using System.Collections.Generic;
using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Views.UIView
{
    public class UIConstructionUpgradePopup : AbstractWindowPrefab
    {
        [SerializeField] private Image _currentLevel;
        [SerializeField] private Image _nextLevel;
        [SerializeField] private Text _header;
        [SerializeField] private UIUpgradableResultSlot[] _ingredients;
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private UISimpleButton _upgrade;

        public override void Unlisten()
        {
            _cancel.Unlisten();
            _upgrade.Unlisten();
        }

        public void Listen(Action onUpgrade, Action onCancel)
        {
            _cancel.Listen(onCancel);
            _upgrade.Listen(onUpgrade);
        }

        /// <summary>
        /// items, counts and currents are parallel lists read by the same index. counts and
        /// currents need at least items.Count entries, and items.Count must not exceed the number
        /// of slots in _ingredients.
        /// </summary>
        public void Show(string currentIcon, string nextIcon, List<Item> items, List<int> counts, List<int> currents, string text)
        {
            UISupport.SetSprite(_currentLevel, currentIcon);
            UISupport.SetSprite(_nextLevel, nextIcon);
            // The header is always displayed in upper case.
            _header.text = text.ToUpper();

            foreach (UIUpgradableResultSlot ingredient in _ingredients)
            {
                GameObjectHelpers.Deactivate(ingredient);
            }

            for (int i = 0; i < items.Count; i++)
            {
                GameObjectHelpers.Activate(_ingredients[i]);
                // Slot i shows item i with its matching entries from counts and currents.
                _ingredients[i].Set(items[i], counts[i], false, currents[i]);
            }
        }
    }
}
