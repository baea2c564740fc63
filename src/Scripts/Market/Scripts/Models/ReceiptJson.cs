/*
 * Plain field holder for a store receipt: store name, transaction id and payload.
 */
using UnityEngine;

namespace Acme.Market
{
    public class ReceiptJson
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
