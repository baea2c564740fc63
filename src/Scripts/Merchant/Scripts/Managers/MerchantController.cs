/*
 * Spends inventory currency on Purchases: a purchase is affordable when the inventory holds at
 * least the required amount of every price currency, and buying takes the price before giving the
 * products, then records it as LastPurchase.
 */
using System.Linq;

namespace Acme.Merchant
{
    public class MerchantController
    {
        private readonly MerchantInventory _inventory;
        private readonly Purchases _purchases;

        public MerchantController(MerchantInventory inventory,
            Purchases purchases)
        {
            _inventory = inventory;
            _purchases = purchases;
        }

        public bool Buy(Purchase purchase, System.Action<Purchase> handler = null)
        {
            // An unaffordable purchase changes nothing and returns false without calling the
            // handler.
            if (!IsAffordable(purchase)) return false;

            _inventory.Take(purchase.Price.Currency);
            _inventory.Give(purchase.Products);

            LastPurchase = purchase;
            if (handler != null) handler(purchase);

            return true;
        }

        public bool Buy(string uid, System.Action<Purchase> handler = null)
        {
            return Buy(_purchases.Get(uid), handler);
        }

        public int Count(string uid)
        {
            return _inventory.Count(_inventory.Find(uid));
        }

        public Purchase Find(string uid)
        {
            return _purchases.Get(uid);
        }

        public int Count(Product uid)
        {
            return _inventory.Count(uid);
        }

        public bool IsAffordable(Purchase purchase)
        {
            // A price with no currency entries is always affordable, since All over an empty set
            // is true. Example: a cost of 50 coins with 40 held fails.
            return purchase.Price.Currency.All(currency =>
                _inventory.Count(currency.Product) >= currency.Amount);
        }

        public Purchase LastPurchase { get; private set; }
    }
}
