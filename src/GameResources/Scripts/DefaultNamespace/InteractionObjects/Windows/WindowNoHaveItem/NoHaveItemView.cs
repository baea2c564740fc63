/*
 * Shows the items and counts passed in by the manager, one slot and one localized name label per
 * item, and forwards clicks on any close button to a single callback. Unlisten detaches every
 * close button again.
 */
using System;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem
{
    public class NoHaveItemView : SlidingWindowPrefab
    {
        [Inject] private LocalizationManager _localization;
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private Text[] _slotForNames;
        [SerializeField] private UISimpleButton[] _onCloseButtons;

        public void Listen(Action onClose)
        {
            foreach (var button in _onCloseButtons)
            {
                button.Listen(onClose);
            }
        }

        public void SetItems(Item[] items,int[] quantity)
        {
            // The loop walks the slots, not the items, so items beyond _slots.Length are not
            // shown, and _slotForNames must be at least as long as _slots. With 3 slots and 2
            // items, slots 0 and 1 are filled and slot 2 and its label are hidden.
            for (var i = 0; i < _slots.Length; i++)
            {
                if (i >= items.Length)
                {
                    _slots[i].gameObject.SetActive(false);
                    _slotForNames[i].gameObject.SetActive(false);

                    continue;
                }

                _slots[i].gameObject.SetActive(true);
                _slots[i].Set(items[i],quantity[i], true, -1);
                _slotForNames[i].gameObject.SetActive(true);
                // The label text is looked up in localization under the item's uid and the "Name"
                // field.
                _slotForNames[i].text = _localization.Get(items[i].Uid.Uid, "Name", false);
            }
        }

        public override void Unlisten()
        {
            foreach (var button in _onCloseButtons)
            {
                button.Unlisten();
            }
        }
    }
}
