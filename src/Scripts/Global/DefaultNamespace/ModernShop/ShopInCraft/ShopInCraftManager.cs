/*
 * Fills the shop shown inside the crafting screen with the purchases of rubric 0.
 */
namespace DefaultNamespace.ModernShop.ShopInCraft
{
    public class ShopInCraftManager
    {
        private readonly ModernShopData _data;
        private readonly ModernShopManager _modernShopManager;

        public ShopInCraftManager(ModernShopData data, ModernShopManager modernShopManager)
        {
            _data = data;
            _modernShopManager = modernShopManager;
        }

        /// <summary>
        /// Does nothing when the view is inactive. Otherwise it creates two lines in that view,
        /// sets the cell widths and opens rubric 0 into those lines.
        /// </summary>
        public void CreateShop(ShopInCraftView view)
        {
            if (!view.gameObject.activeSelf)
            {
                return;
            }
            const int rubric = 0;
            var lines = view.CreateLines(2);
            _modernShopManager.SetWidthCells(470f, 220f);
            _modernShopManager.OpenRubricWithPurchases(rubric, lines);
        }
    }
}
