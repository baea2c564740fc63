/*
 * Asset that maps an offer's ShopUid to its icon and window prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
    [CreateAssetMenu(menuName = "IAPs/TimeOffersGraphics", fileName = "TimeOffersGraphics")]
    public class TimeOffersGraphics : ScriptableObject
    {
        [SerializeField] 
        private List<TimeOfferGraphic> _data;

        public TimeOfferGraphic Get(string uid)
        {
            // An unmatched uid logs an error and falls back to the first entry. If the list is
            // empty, indexing throws ArgumentOutOfRangeException.
            var graphic = _data.Find(x => x.ShopUid == uid);

            if (graphic == null)
            {
                Debug.LogError("не найдено подходящей графики для оффера " + uid);
                return _data[0];
            }
            
            return graphic;
        }

        [System.Serializable]
        public class TimeOfferGraphic
        {
            public string ShopUid;
            public string Icon;
            public TimeOfferWindow Window;
        }
    }
}
