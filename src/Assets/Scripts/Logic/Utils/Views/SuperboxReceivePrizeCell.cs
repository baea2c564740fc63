/*
 * A prize cell that shows an icon and an amount and remembers both, so GetIcon and GetAmount can
 * return them later.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class SuperboxReceivePrizeCell : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _amount;

        private string _iconName;
        private int _count;

        public void Set(string icon, int amount)
        {
            _iconName = icon;
            _count = amount;
            _icon.SetSprite(icon);
            // An amount of 1 or less shows no number, so 1 gives blank text and 3 shows "3".
            _amount.text = amount > 1 ? amount.ToString() : string.Empty;
        }

        public string GetIcon()
        {
            return _iconName;
        }

        public int GetAmount()
        {
            return _count;
        }
    }
}
