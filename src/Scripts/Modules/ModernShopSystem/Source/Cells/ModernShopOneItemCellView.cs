/*
 * Shop cell for a single item: setting data only changes its icon sprite to the data's icon.
 */
using DefaultNamespace.ModernShop;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace ModernShop.Cells
{
    public class ModernShopOneItemCellView : ModernShopBaseCellView
    {
        [SerializeField] private Image _icon;
        protected override void Set(Data data)
        {
            UISupport.SetSprite(_icon, data.Icon);
        }
    }
}
