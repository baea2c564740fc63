/*
 * Serializable pair of a Product and an integer Amount, used by Price, Purchase and the inventory.
 */
using System;

namespace Acme.Merchant
{
    [Serializable]
    public class Valuable
    {
        public Product Product;
        public int Amount;
    }
}
