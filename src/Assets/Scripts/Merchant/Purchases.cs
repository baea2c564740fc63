/*
 * Asset-menu collection of Purchase entries, built on MerchantArray.
 */
using UnityEngine;

namespace Acme.Merchant
{
    [CreateAssetMenu(menuName = "Acme/Merchant/Purchases Data Base", fileName = "PurchasesDataBase")]
    public class Purchases : MerchantArray<Purchase>
    {

    }
}
