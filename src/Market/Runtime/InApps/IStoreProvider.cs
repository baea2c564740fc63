/*
 * Minimal store: buy by uid, check whether it can be bought, and restore with a bool result.
 */
using System;

namespace Acme.Market
{
    public interface IStoreProvider
    {
        void Buy(MarketUid uid);
        void Restore(Action<bool> onRestoreComplete);
        bool CanBuy(MarketUid uid);
    }
}
