/*
 * A ScriptableObject holding a serialized list of items that carry string uids. Get returns the
 * first item whose Uid equals the argument. IndexOf reuses Get, and All exposes the live list
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Acme.Merchant
{
    public class MerchantList<T> : ScriptableObject where T : IUnique
    {
        [SerializeField] protected List<T> _list;

        public T Get(string uid)
        {
            return _list.Find(x => x.Uid.Equals(uid));
        }

        public int IndexOf(string uid)
        {
            return _list.IndexOf(Get(uid));
        }

        public string[] Uids => _list.Select(purchase => purchase.Uid).ToArray();

        public List<T> All => _list;

        public void SetValues(List<T> list)
        {
            this._list = list;
        }
    }
}
