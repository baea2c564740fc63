/*
 * Downloadable asset listing the configured time offers. Get returns the list itself, so callers
 * that write ActivateTime or Icon on an entry change these shared instances.
 */
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace DefaultNamespace.TimeOffers
{
    [CreateAssetMenu(menuName = "IAPs/TimeOffers", fileName = "TimeOffers")]
    public class TimeOffersData : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_data")]
        [SerializeField] 
        private List<TimeOffer> _data;
        
        public List<TimeOffer> Get()
        {
            return _data;
        }
    }
}
