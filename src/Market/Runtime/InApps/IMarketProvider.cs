/*
 * Store backend keyed by MarketUid: buy, subscribe, restore, and read a price as text, decimal or
 * currency code. Listen registers callbacks for goods and subscriptions, and Unlisten removes
 * them.
 */
using System;

namespace Acme.Market
{
    public interface IMarketProvider
    {
        void Initialize();

        void Buy(MarketUid uid, Action onBuy, Action onFail = null);
        void Subscribe(MarketUid uid);
        void Restore();

        void Listen(Action<MarketUid> onGoods, Action<MarketUid> onSubscribtion);
        void Unlisten();

        string Price(MarketUid uid);
        decimal PriceDecimal(MarketUid uid);
        string CurencyCode(MarketUid uid);
    }
}
