using System;

namespace Acme.Market
{
    // Stand-in for the device's billing: nothing is ever paid, so no purchase goes through.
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
