/*
 * Serializable price made up of an array of Valuable entries, each a product and an amount.
 */
using System;

namespace Acme.Merchant
{
    [Serializable]
    public class Price
    {
        public Valuable[] Currency;
    }
}
