/*
 * Drives store purchases of Goods and Subscriptions: each item's uid is mapped through
 * MarketUidsDataBase to a MarketUid, a callback for it is parked in _await, and the store provider
 * is asked to buy. Outcome handlers such as OnDeferred and OnBoughtFail look the MarketUid up in
 * _await, call the parked callback with a Response and drop it. The _isStoreInitialized flag, set
 * only by OnInitialize, gates CanBuy and Restore, and OnInitialize also notifies the registered
 * initialization listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;

namespace Acme.Market
{
    public class MarketController
    {
        #region Fields

        private readonly MarketUidsDataBase _uids;
        private readonly GoodsDataBase _goods;
        private readonly SubscriptionsDataBase _subscriptions;
        private readonly IStoreProvider _store;
        private readonly IValidationProvider _validationProvider;
        /// <summary>
        /// A set, so registering the same delegate twice notifies it only once.
        /// </summary>
        private readonly HashSet<Action<bool>> _onInitialize;
        /// <summary>
        /// Keyed by MarketUid instances; MarketUid does not override equality, so matching relies
        /// on the database returning the same object for a uid each time.
        /// </summary>
        private readonly Dictionary<MarketUid, Action<Response>> _await;

        private bool _isStoreInitialized;
        
        #endregion

        #region Events

        public event TakeSignature OnInventoryTake;

        #endregion

        #region Constructors

        public MarketController(MarketUidsDataBase uids, GoodsDataBase goods,
            SubscriptionsDataBase subscriptions, IStoreProvider store, 
            IValidationProvider validationProvider)
        {
            _uids = uids;
            _store = store;
            _goods = goods;
            _subscriptions = subscriptions;
            _validationProvider = validationProvider;

            _onInitialize = new HashSet<Action<bool>>();
            _await = new Dictionary<MarketUid, Action<Response>>();
        }
        
        #endregion

        #region Methods

        public void Initialize()
        {
            D.Log("[Unity] MarketController: Initialize: " + $"Start Initialize:");
            
            if (_isStoreInitialized) return;

            _isStoreInitialized = false;
        }

        private void OnInitialize(bool success)
        {
            D.Log("[Unity] MarketController: OnInitialize: " + $"success = {success}");
            _isStoreInitialized = success;

            // Listeners stay registered after being called, so each later OnInitialize call
            // notifies them again.
            foreach (var onInitialize in _onInitialize)
            {
                onInitialize.Invoke(success);
            }
        }

        public void ListenInitialize(Action<bool> onInitialize)
        {
            D.Log("[Unity] MarketController: ListenInitialize: " + $"");
            _onInitialize.Add(onInitialize);
        }

        private void OnDeferred(MarketUid uid)
        {
            D.Log("[Unity] MarketController: OnDeferred: " + $"uid = {uid.Uid}");

            if (!_await.ContainsKey(uid)) return;

            D.Log("[Unity] MarketController: OnDeferred: " + $"Complete deferred purchase");

            // The entry is removed right after the callback, so each parked callback receives at
            // most one outcome.
            _await[uid].Invoke(Response.Deferred);
            _await.Remove(uid);
        }

        private void OnBoughtFail(MarketUid uid)
        {
            D.Log("[Unity] MarketController: OnBoughtFail: " + $"uid = {uid.Uid}");

            if (!_await.ContainsKey(uid)) return;

            D.Log("[Unity] MarketController: OnBoughtFail: " + $"Complete failed purchase");

            _await[uid].Invoke(Response.Failed);
            _await.Remove(uid);
        }

        public void Buy(string uid, Action<Goods, Response> onComplete)
        {
            // First throws InvalidOperationException when no Goods has this uid.
            var goods = _goods.All.First(x => x.Uid == uid);
            Buy(goods, onComplete);
        }
        
        public void Buy(Goods goods, Action<Goods, Response> onComplete)
        {
            D.Log("[Unity] MarketController: Buy: " + $"isInit = {_isStoreInitialized}, canBuy = {CanBuy(goods)}");

            // Since CanBuy already requires the initialized flag, this branch is taken whenever
            // the store is not initialized, and the caller gets InternalError at once.
            if (!_isStoreInitialized && !CanBuy(goods))
            {
                onComplete(goods, Response.InternalError);
                return;
            }

            var uid = _uids.Get(goods.Uid);
            
            // Only one callback per MarketUid is kept: a second Buy for the same item before an
            // outcome replaces the first caller's callback, which is then never invoked.
            if (_await.ContainsKey(uid)) _await.Remove(uid);
            _await.Add(uid, res =>
            {
                onComplete(goods, res);
            });

            _store.Buy(uid);
        }

        public void Subscribe(string uid, Action<Subscription, Response> onComplete)
        {
            // Same lookup as Buy(string): an unknown uid throws here.
            var subscription = _subscriptions.All.First(x => x.Uid == uid);
            Subscribe(subscription, onComplete);
        }
        
        public void Subscribe(Subscription subscription, Action<Subscription, Response> onComplete)
        {
            D.Log("[Unity] MarketController: Subscribe: " + $"isInit = {_isStoreInitialized}, canBuy = {CanBuy(subscription)}");

            if (!_isStoreInitialized && !CanBuy(subscription))
            {
                onComplete(subscription, Response.InternalError);
                return;
            }

            var uid = _uids.Get(subscription.Uid);
            if (_await.ContainsKey(uid)) _await.Remove(uid);
            _await.Add(uid, res => { onComplete(subscription, res); });

            _store.Buy(uid);
        }

        public bool CanBuy(Goods goods)
        {
            return _isStoreInitialized && _store.CanBuy(_uids.Get(goods.Uid));
        }

        public bool CanBuy(Subscription subscription)
        {
            return _isStoreInitialized && _store.CanBuy(_uids.Get(subscription.Uid));
        }

        public void Restore()
        {
            D.Log("[Unity] MarketController: Restore: " + $"Start Restore, isInit = {_isStoreInitialized}");

            // Does nothing until the store is initialized; the result passed to the store callback
            // is ignored.
            if (!_isStoreInitialized) return;
            _store.Restore(b =>
            {
            });
        }

        public bool IsSubscriptionEnabled(string uid, Action<Subscription, Response> onComplete = null)
        {
            // MerchantArray.Get returns null for an unknown uid, and that null is passed on as is.
            var subscription = _subscriptions.Get(uid);
            return IsSubscriptionEnabled(subscription, onComplete);
        }

        public bool IsSubscriptionEnabled(Subscription subscription, Action<Subscription, Response> onComplete)
        {
            return false;
        }
        #endregion
    }
}
