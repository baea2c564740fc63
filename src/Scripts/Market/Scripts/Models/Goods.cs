/*
 * Serializable catalogue entry for a store item: its uid, price, whether it is consumable and the
 * Valuable rewards it grants.
 */
using System;
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
    [Serializable]
    public class Goods : IUnique
    {
        [SerializeField] private string _uid;
        [SerializeField] private float _price;
        [SerializeField] private Valuable[] _reward;
        /// <summary>
        /// Defaults to true for entries created in the inspector; the constructor always sets it
        /// explicitly.
        /// </summary>
        [SerializeField] private bool _consumable = true;

        public Goods(string uid, float price, bool consumable, Valuable[] reward)
        {
            _uid = uid;
            _price = price;
            _consumable = consumable;
            _reward = reward;
        }
        
        public string Uid => _uid;

        public Valuable[] Reward => _reward;

        public float Price => _price;

        public bool Consumable => _consumable;
    }
}
