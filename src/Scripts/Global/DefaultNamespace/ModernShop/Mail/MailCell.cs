/*
 * A shop cell for one mail entry, filled either with an item, quantity, name and take-button label
 * or, for the empty state, with only a description. The take button passes the message index to
 * the caller so it can tell which entry was taken, and SetActive swaps between the active and
 * non-active button objects.
 */
using System;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.ModernShop.Mail
{
    public class MailCell : ModernShopBaseCellView
    {
        [SerializeField] private UIUpgradableResultSlot _slot;
        [SerializeField] private GameObject _activeButton;
        [SerializeField] private GameObject _nonActiveButton;
        [SerializeField] private Text _buttonText;

        public void Set(Item item, int quantity, string name, string buttonName)
        {
            _slot.Set(item, quantity, false, -1);
            _buttonText.text = buttonName.ToUpper();
            _name.text = name;
        }

        public void Set(string description)
        {
            _description.text = description;
        }

        public void SetActive(bool isActive)
        {
            _activeButton.SetActive(isActive);
            _nonActiveButton.SetActive(!isActive);
        }

        public void Listen(Action<int> onTake, int index)
        {
            _button.Listen(onTake, index);
        }

        protected override void Set(Data data)
        {
        }
    }
}
