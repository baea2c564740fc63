/*
 * Keeps a count for each product in the data service, one integer per product, and tells
 * registered triggers whenever a count changes. Give, Take and Set each read or write that count,
 * save the data service straight away, and then call Announce with the new total. The Valuable
 * overloads apply Give or Take to each entry in turn. OnInventoryTake looks up goods by market uid
 * in the goods database and grants their reward, except for non-consumable goods that are already
 * owned.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Market;


namespace Acme.Merchant
{
    
    public class MerchantInventory
    {
        
        private readonly IGet<Product> _products;
        
        private readonly IDataService _dataService;
        private readonly GoodsDataBase _goodsDataBase;
        private readonly List<Trigger> _triggers = new List<Trigger>();


        public MerchantInventory(Products products, IDataService dataService, GoodsDataBase goodsDataBase, IMarketController marketController)
        {
            _products = products;
            _dataService = dataService;
            _goodsDataBase = goodsDataBase;
        }


        private void OnInventoryTake(MarketUid uid)
        {
            Goods goods = _goodsDataBase.Get(uid.Uid);
            // A uid the goods database does not know is ignored without any change.
            if (goods == null)
                return;

            // Consumable goods are always rewarded. Non-consumable goods are rewarded only while
            // the matching product's count is zero or less, so a second take grants nothing.
            if (goods.Consumable || !Has(_products.Get(goods.Uid)))
                Give(goods.Reward);
        }

        public Product Find(string uid)
        {
            return _products.Get(uid);
        }

        #region Give

        public void Give(Product product, int quantity)
        {
            // Zero or negative quantities return early, with no save and no announcement.
            if (quantity <= 0)
                return;

            // A missing key reads as 0, so the first Give of 3 stores 3 and announces 3.
            int amount = _dataService.GetInt(Uid(product), 0);
            _dataService.SetInt(Uid(product), quantity + amount);
            _dataService.Save();
            Announce(product, quantity + amount);
        }

        #endregion

        #region Take

        public bool Take(Product product, int quantity)
        {
            // Fails without changing anything when the quantity is not positive or the stored
            // count is smaller. Taking 5 from a count of 5 succeeds and leaves 0.
            if (quantity <= 0 || Count(product) < quantity)
                return false;

            int amount = _dataService.GetInt(Uid(product), 0);
            _dataService.SetInt(Uid(product), amount - quantity);
            _dataService.Save();
            Announce(product, amount - quantity);
            return true;
        }

        #endregion

        #region Valuables

        public void Give(Valuable[] valuables)
        {
            foreach (Valuable valuable in valuables)
                Give(valuable.Product, valuable.Amount);
        }


        public bool Take(Valuable[] valuables)
        {
            // &= does not short-circuit, so every entry is attempted even after one fails. Entries
            // that succeeded stay taken, and the result is true only if all of them succeeded.
            bool result = true;
            foreach (Valuable valuable in valuables)
                result &= Take(valuable.Product, valuable.Amount);

            return result;
        }

        #endregion

        #region Inventory Inspect

        public int Count(Product product)
        {
            return _dataService.GetInt(Uid(product), 0);
        }


        public bool Has(Product product)
        {
            return Count(product) > 0;
        }

        /// <summary>
        /// Unlike Has, this is true for any stored key, including one whose count has dropped to
        /// zero.
        /// </summary>
        public bool Contains(Product product)
        {
            return _dataService.Has(Uid(product));
        }

        #endregion

        /// <summary>
        /// Overwrites the count with no range check, so a negative value is stored as given.
        /// </summary>
        public void Set(Product product, int quantity)
        {
            _dataService.SetInt(Uid(product), quantity);
            _dataService.Save();
            Announce(product, quantity);
        }

        /// <summary>
        /// Each product's count lives under a fixed prefix followed by its uid.
        /// </summary>
        private static string Uid(Product product)
        {
            return "acme.merchant." + product.Uid;
        }

        #region Trigger

        public class Trigger
        {
            public Product Target;
            public Action<Product, int> Callback;
        }


        /// <summary>
        /// Triggers match by uid, not by reference, so different Product instances with the same
        /// uid share triggers. Each matching callback receives the new total.
        /// </summary>
        public void Announce(Product product, int amount)
        {
            for (int i = 0; i < _triggers.Count; i++)
                if (_triggers[i].Target.Uid == product.Uid)
                    _triggers[i].Callback(product, amount);
        }


        public void AddTrigger(Product product, Action<Product, int> callback)
        {
            _triggers.Add(new Trigger {Target = product, Callback = callback});
        }


        public void RemoveTrigger(Product product, Action<Product, int> callback)
        {
            // An entry is removed only when both the uid and the delegate match. If the same pair
            // was added twice, both entries go.
            _triggers.RemoveAll(x => x.Target.Uid == product.Uid && x.Callback == callback);
        }

        #endregion
    }
}
