/*
 * Serializable purchase that pairs a read-only uid with an array of product Valuable entries and a
 * Price.
 */
using System;
using UnityEngine;

namespace Acme.Merchant
{
    [Serializable]
    public class Purchase: IUnique
    {
        [SerializeField] private string _uid;
        public Valuable[] Products;
        public Price Price;

        public Purchase()
        {
        }

        public Purchase(string uid, Valuable[] products, Price price)
        {
            _uid = uid;
            this.Price = price;
            this.Products = products;
        }

        public string Uid => _uid;

    }
}
