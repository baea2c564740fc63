/*
 * Shows one result item's icon and its amount as plain text, so an amount of 1 still shows "1".
 */
using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIBonfireResultSlot : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _amount;

        public void Set(Item item, int amount)
        {
            _icon.SetSprite(item.Icon);
            _amount.text = amount.ToString();
        }
    }
}
