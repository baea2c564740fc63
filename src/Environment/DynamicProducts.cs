/*
 * Resolves products by uid from the fixed Products catalog first and falls back to a runtime list
 * that callers can add to and remove from.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Acme.Merchant
{
    public class DynamicProducts : IGet<Product>
    {
        private readonly Products _products;
        private readonly List<Product> _dynamic = new List<Product>();

        public DynamicProducts(Products products)
        {
            _products = products;
        }

        public Product Get(string uid)
        {
            return _products.Get(uid) ?? _dynamic.Find(x => x.Uid == uid);
        }

        public bool Contains(string uid)
        {
            // Checks only the runtime list, so a uid known only to the catalog returns false here
            // even though Get finds it.
            return _dynamic.Any(x => x.Uid == uid);
        }

        public Product Add(string uid)
        {
            // Reuses an existing entry with the same uid, so repeated Add calls never create
            // duplicates.
            var dynamicProduct = _dynamic.Find(x => x.Uid == uid);
            if (dynamicProduct == null)
            {
                dynamicProduct = new Product(uid);
                _dynamic.Add(dynamicProduct);
            }

            return dynamicProduct;
        }

        public int Remove(string uid)
        {
            return _dynamic.RemoveAll(x => x.Uid == uid);
        }
    } 
}
