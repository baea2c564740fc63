// Stand-in for the device's billing (the store SDK is not here): nothing is ever paid, so no purchase goes through.
using System;

namespace Acme.Market
{
    public class BillingStoreProvider : IStoreProvider
    {
        public void Buy(MarketUid uid)
        {
            D.Log("[Unity] Billing: Buy: " + $"uid = {uid?.Uid}, unpaid");
        }

        public void Restore(Action<bool> onRestoreComplete)
        {
            onRestoreComplete?.Invoke(false);
        }

        public bool CanBuy(MarketUid uid)
        {
            return false;
        }
    }
}
