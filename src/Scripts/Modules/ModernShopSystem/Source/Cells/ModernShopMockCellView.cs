/*
 * Placeholder shop cell whose Set leaves the view unchanged for any data.
 */
using DefaultNamespace.ModernShop;

namespace ModernShop.Cells
{
    public class ModernShopMockCellView : ModernShopBaseCellView
    {
        protected override void Set(Data data)
        {
        }
    }
}
