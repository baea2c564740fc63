/*
 * Asset holding the New Year event costs: the currency item uid, the currency packs with
 * per-platform costs, and the prices of the second and third purchase buttons.
 */
using System;
using UnityEngine;

namespace DefaultNamespace.NewYear
{
    [CreateAssetMenu(menuName = "Settings/NewYear", fileName = "NewYear")]
    public class NewYearSettings : ScriptableObject
    {
        [Serializable]
        public class NewYearPurchaseValue
        {
            public int AmountItem;
            public int AndroidCost;
            public int IOSCost;
        }

        public string UidItem = "NewYearBall";
        public NewYearPurchaseValue[] PurchaseNewYearCurrency;
        public int CostButton2;
        public int CostButton3;
    }
}
