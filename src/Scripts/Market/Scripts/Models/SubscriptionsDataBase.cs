/*
 * Asset holding Subscription entries, searched by uid through MerchantArray.
 */
using UnityEngine;

namespace Acme.Market
{
    [CreateAssetMenu(menuName = "Acme/Market/Subscriptions Data Base", fileName = "SubscriptionsDataBase")]
    public class SubscriptionsDataBase : Merchant.MerchantArray<Subscription> { }
}
