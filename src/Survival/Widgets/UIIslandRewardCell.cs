/*
 * Shows a reward icon set from a string through SetSprite, and the amount text exactly as the
 * caller gives it.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIIslandRewardCell : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _amount;

        public void Set(string icon, string amount)
        {
            _icon.SetSprite(icon);
            _amount.text = amount;
        }
    }
}
