/*
 * Resolves purchases by uid from the fixed Purchases catalog first, falling back to the public
 * Dynamic list that callers edit directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Acme.Merchant
{
    public class DynamicPurchases : IGet<Purchase>
    {
        private readonly Purchases _purchases;
        public readonly List<Purchase> Dynamic = new List<Purchase>();

        public DynamicPurchases(Purchases purchases)
        {
            _purchases = purchases;
        }

        public Purchase Get(string uid)
        {
            return _purchases.Get(uid) ?? Dynamic.Find(x => x.Uid == uid);
        }
    } 
}
