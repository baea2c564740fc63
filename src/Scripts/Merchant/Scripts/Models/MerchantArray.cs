/*
 * ScriptableObject base for uid-keyed asset lists; lookups scan the serialized array linearly,
 * calling Equals on each entry's Uid.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Acme.Merchant
{
    public class MerchantArray<T> : ScriptableObject where T : IUnique
    {
        [SerializeField] protected T[] _list;

        public T Get(string uid)
        {
            return Array.Find(_list, x => x.Uid.Equals(uid));
        }

        public int IndexOf(string uid)
        {
            return Array.IndexOf(_list, Get(uid));
        }

        public string[] Uids => _list.Select(purchase => purchase.Uid).ToArray();

        /// <summary>
        /// Returns the backing array itself, so changes to its elements affect the asset.
        /// </summary>
        public T[] All => _list;
        public void SetValues(T[] list)
        {
            _list = list;
        }
    }
}
