/*
 * Fills an app-wall shop cell: the icon sprite from the data, an upper-cased button label, and a
 * green or grey button sprite depending on whether the item is enabled.
 */
using DefaultNamespace.ModernShop;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace ModernShop.Cells
{
    public class ModernShopAppwallCellView : ModernShopBaseCellView
    {
        #region Variables

        [SerializeField] private Image _icon;
        [SerializeField] private Text _buttonText;
        [SerializeField] private Image _imageButton;

        #endregion
        protected override void Set(Data data)
        {
            UISupport.SetSprite(_icon, data.Icon);
            _buttonText.text = data.ButtonName.ToUpper();
            _imageButton.sprite = UIAtlases.GetSprite(data.Enabled ? "GreenButton" : "GrayInactive2");
        }
    }
}
