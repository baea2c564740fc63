/*
 * Asset describing in-app purchases: each IAPItem carries per-store product ids, cost, a
 * consumable flag and rewards, and the asset also links the related market, goods, product and
 * subscription databases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Localization;
using Acme.Merchant;
using UnityEngine;
using UnityEngine.Serialization;

namespace Acme.Market
{
    [Serializable]
    public class IAPItem
    {
        public string Uid;
        public string Icon_id;
        public string name_lang_key;
        public string Text;
        public string android_product_id;
        public string ios_product_id;
        public float inapp_cost;
        public bool consumable;
        public List<Valuable> Rewards;
        public IAPsType Type;
    }
    
    [CreateAssetMenu(menuName = "IAPs/DataBase", fileName = "IAPsDataBase")]
    public class IAPsDataBase : ScriptableObject
    {
        public MarketUidsDataBase MarketUids;
        public GoodsDataBase GoodsList;
        public Products Products;
        public SubscriptionsDataBase SubscriptionUids;

        [FormerlySerializedAs("_iaps")] [SerializeField]
        private IAPItem[] _iaps;

        public IAPItem[] GetAll() => _iaps;

        /// <summary>
        /// SingleOrDefault returns null for an unknown uid and throws if two items share it.
        /// </summary>
        public IAPItem Get(string uid) => _iaps.SingleOrDefault(f => f.Uid == uid);

        public int GetIndex(string uid)
        {
            // Returns the first matching position, or logs an error and returns -1 when none
            // matches.
            for (var index = 0; index < _iaps.Length; index++)
            {
                if (_iaps[index].Uid == uid)
                    return index;
            }

            Debug.LogError("[Raft] Покупка не найдена!");
            return -1;
        }
    }
}
