/*
 * Serializable product identified only by a uid string, which has no setter outside construction
 * and serialization.
 */
using System;
using Acme.Merchant;
using UnityEngine;

namespace Acme.Merchant
{
    [Serializable]
    public class Product : IUnique
    {
        [SerializeField] private string _uid;

        public Product()
        {
        }

        public Product(string uid)
        {
            _uid = uid;
        }

        public string Uid => _uid;
    }
}
