using System;

namespace Acme.Market
{
    /// <summary>
    /// Signature of OnInventoryTake handlers; receives the uid involved.
    /// </summary>
    public delegate void TakeSignature(MarketUid uid);

    public interface IMarketController
    {
        event TakeSignature OnInventoryTake;

        void Initialize();

        void ListenInitialize(Action<bool> onInitialize);

        /// <summary>
        /// Buy and Subscribe hand back the same item and a Response through onComplete.
        /// </summary>
        void Buy(Goods goods, Action<Goods, Response> onComplete);
        void Subscribe(Subscription subscription, Action<Subscription, Response> onComplete);

        void Restore();

        /// <summary>
        /// Price queries come in pairs: one overload for Goods, one for Subscription.
        /// </summary>
        string Price(Goods goods);
        string CurrencyCode(Goods goods);
        string LocalizedCurrency(Goods goods);
        decimal PriceDecimal(Goods goods);

        string Price(Subscription sub);
        string CurrencyCode(Subscription sub);
        string LocalizedCurrency(Subscription sub);
        decimal PriceDecimal(Subscription sub);

        /// <summary>
        /// Is sub available to the buy
        /// If sub is not avaliable this function call onComplete with Failed result
        /// </summary>
        bool IsSubscriptionEnabled(Subscription subscription, Action<Subscription, Response> onComplete);

        /// <summary>
        /// Is goods available to the buy
        /// </summary>       
        bool CanBuy(Goods goods);
    }    
}
