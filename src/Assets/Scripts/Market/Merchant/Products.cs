/*
 * Asset-menu product list that also serves uid lookups through IGet<Product> by forwarding them to
 * MerchantList.Get.
 */
using UnityEngine;

namespace Acme.Merchant
{
    [CreateAssetMenu(menuName = "Acme/Merchant/Products Data Base", fileName = "ProductsDataBase")]
    public class Products : MerchantList<Product>, IGet<Product>
    {
        Product IGet<Product>.Get(string uid)
        {
            return Get(uid);
        }
    }
}
