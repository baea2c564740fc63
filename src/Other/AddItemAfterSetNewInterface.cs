/*
 * Static five-slot arrays pair item ids with quantities by index. On Zenject initialization, every
 * slot with a non-empty id is copied with its matching quantity into one ItemsExchange. That
 * exchange goes to the shop manager only when at least one slot was filled, and the arrays are
 * left unchanged.
 */
using DefaultNamespace.ModernShop;
using static Survival.Controllers.InventoryObserver;
using Zenject;

namespace Other
{
    public class AddItemAfterSetNewInterface : IInitializable
    {
        public static string[] Item = new string[5];
        public static int[] Quantity = new int[5];
        
        private readonly ModernShopManager _modernShop;

        public AddItemAfterSetNewInterface(ModernShopManager modernShop)
        {
            _modernShop = modernShop;
        }

        public void Initialize()
        {
            var itemsExchange = new ItemsExchange();
            for (int i = 0; i < Item.Length; i++)
            {
                if (string.IsNullOrEmpty(Item[i])) continue;

                itemsExchange.Items.Add(Item[i]);
                itemsExchange.Quantity.Add(Quantity[i]);
            }

            if (itemsExchange.Items.Count > 0)
            {
                _modernShop.AddItems(itemsExchange);
            }
        }
    }
}
