/*
 * Asset holding the Goods list, searched by uid through MerchantArray.
 */
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
    [CreateAssetMenu(menuName = "Acme/Market/Goods Data Base", fileName = "GoodsDataBase")]
    public class GoodsDataBase : MerchantArray<Goods> { }
}
