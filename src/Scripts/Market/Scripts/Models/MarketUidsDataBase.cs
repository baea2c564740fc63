/*
 * Asset of MarketUid entries; ByProduct finds the entry whose id for the build platform, not its
 * internal Uid, equals a store product id, or null.
 */
using System;
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
    [CreateAssetMenu(menuName = "Acme/Market/Market Uids Data Base", fileName = "MarketUidsDataBase")]
    public class MarketUidsDataBase : MerchantArray<MarketUid>
    {
        public MarketUid ByProduct(string productUid)
        {
            return Array.Find(_list, x => x.PlatformUid.Equals(productUid));
        }
    }
}
