/*
 * Serializable store setting holding an integer StartCurrency, which defaults to 100.
 */
using System;

namespace Acme.Merchant
{
    [Serializable]
    public class StoreSettings
    {
        public int StartCurrency = 100;
    }
}
