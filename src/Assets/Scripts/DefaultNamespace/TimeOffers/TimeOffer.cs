/*
 * Serializable offer config plus its activation time in ticks. Remaining time is derived from
 * Duration in minutes.
 */
using System;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
    [Serializable]
    public class TimeOffer
    {
        public string ShopUid;
        public int Duration; //minutes
        public string StartEvent;
        public TimeOfferType Type;
        [HideInInspector]
        public long ActivateTime;
        [HideInInspector]
        public string Icon;
        
        public long GetRemainingTime()
        {
            // Duration 30 gives 30*60*10,000,000 = 18,000,000,000 ticks. Activated 10 minutes ago,
            // the offer has 12,000,000,000 ticks left. After expiry the value is negative.
            return Duration * 60 * 10000000L - (DateTime.Now.Ticks - ActivateTime);
        }

        public enum TimeOfferType
        {
            Once,
            EveryEvent,
        }
    }
}
