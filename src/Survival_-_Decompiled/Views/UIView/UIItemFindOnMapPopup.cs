/*
 * Alert popup variant that also shows an item icon and a background, both given as sprite names to
 * SetIcon.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIItemFindOnMapPopup : UIAlertPopup
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;

        public void SetIcon(string icon, string background)
        {
            UISupport.SetSprite(_icon, icon);
            UISupport.SetSprite(_background, background);
        }
    }
}
