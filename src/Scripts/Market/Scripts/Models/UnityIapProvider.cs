/*
 * Market provider that keeps pending MarketUids for goods and subscriptions and answers price
 * queries. IsInitialized is fixed to false, so Buy reports failure through onFail, Restore only
 * logs an error, and the price, decimal price and currency answers come from the MarketUid's
 * configured price and a "$" sign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Merchant;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Acme.Market
{
    public class UnityIapProvider : IMarketProvider
    {
        #region Fields

        private readonly GoodsDataBase _goods;
        private readonly SubscriptionsDataBase _subscribtions;
        private readonly MerchantInventory _inventory;
        private readonly MarketUidsDataBase _uids;
        private readonly AnalyticsManager _analytics;

        private readonly List<MarketUid> _awaitGoods = new List<MarketUid>();
        private readonly List<MarketUid> _awaitSubscribtions = new List<MarketUid>();
        private Action<MarketUid> _onCompleteGoods;
        private Action<MarketUid> _onCompleteSubscribtion;
        private Action _onReturn;
        private Action _onFail;
        #endregion

        #region Constructors

        public UnityIapProvider(MarketUidsDataBase uids, GoodsDataBase goods,
            SubscriptionsDataBase subscribtions,
            AnalyticsManager analytics,
            MerchantInventory inventory)
        {
            _uids = uids;
            _goods = goods;
            _subscribtions = subscribtions;
            _inventory = inventory;
            _analytics = analytics;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Holds a single pair of callbacks; each call replaces the previous pair and Unlisten
        /// clears both.
        /// </summary>
        public void Listen(Action<MarketUid> onGoods, Action<MarketUid> onSubscribtion)
        {
            _onCompleteGoods = onGoods;
            _onCompleteSubscribtion = onSubscribtion;
        }

        public void Unlisten()
        {
            _onCompleteGoods = null;
            _onCompleteSubscribtion = null;
        }

        public void Initialize()
        {
            if (IsInitialized) return;

            // Only goods with a positive price are considered; entries without a MarketUid are
            // skipped.
            var goods = _goods.All.ToList().FindAll(x => x.Price > 0);
            foreach (var good in goods)
            {
                var marketUid = _uids.Get(good.Uid);
                if (marketUid == null) continue;
            }

            var subscribs = _subscribtions.All;
            foreach (var sub in subscribs)
            {
            }
        }


        private bool IsInitialized => false;

        public void Buy(MarketUid uid, Action onReturn, Action onFail = null)
        {
            if (IsInitialized)
            {
                _onFail = onFail;
                _awaitGoods.Add(uid);
            }
            else
            {
                // onFail is optional; with none given the failure is silent.
                onFail?.Invoke();
            }
        }

        public void Subscribe(MarketUid uid)
        {
            // Queued without any initialization check or duplicate test, so the same MarketUid can
            // be added more than once.
            _awaitSubscribtions.Add(uid);
        }

        public void Restore()
        {
            if (!IsInitialized)
            {
                Debug.LogError($"RestorePurchases FAIL. Not initialized.");
                return;
            }
        }

        public string Price(MarketUid uid)
        {
            // Example: a configured price of 4.99 yields "$4.99"; the float is formatted with the
            // current culture, so a comma may appear instead of the dot.
            if (!IsInitialized) return "$" + uid.Price;

            // Items priced at zero or below are shown as "0".
            if (uid.Price <= 0f) return "0";

            return default;
        }

        public decimal PriceDecimal(MarketUid uid)
        {
            // Converts the configured float price directly to decimal.
            if (!IsInitialized) return (decimal) uid.Price;

            if (uid.Price <= 0f) return 0m;

            return new decimal(0);
        }

        public string CurencyCode(MarketUid uid)
        {
            if (!IsInitialized) return "$";

            if (uid.Price <= 0f) return "$";

            return default;
        }

        /// <summary>
        /// Serializable shapes matching a store receipt and its payload, for parsing with
        /// JsonUtility.
        /// </summary>
        [Serializable]
        public class JsonPayload
        {
            public string PurchaseToken;
        }

        [Serializable]
        public class JsonReceipt
        {
            public string Store;
            public string TransactionID;
            public string Payload;
        }

        #endregion
    }
}
