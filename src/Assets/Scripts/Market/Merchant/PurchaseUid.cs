/*
 * Serializable wrapper holding one uid string, editable in the Inspector and read-only from code.
 */
using System;
using UnityEngine;

namespace Acme.Merchant
{
    [Serializable]
    public class PurchaseUid
    {
        [SerializeField]
        private string _uid;

        public string Uid => _uid;
    }
}
