/*
 * Shop contract: buy products with an optional completion handler, and check ownership and
 * affordability. It also lists bought and selling products and exposes the last purchase and
 * localized prices.
 */
using System;

namespace Acme.Merchant
{
    public interface IStore
    {
        void RestorePurchases();
        void Buy(Product product);
        void Buy(Product product, Action<Product> handler);
        bool Bought(Product product);
        bool CanAfford(Product product);
        
        Product[] Bought();
        Product[] Selling();
        
        Product LastPurchase { get; }
        string LocalizedPrice(string uid);
    }
}
