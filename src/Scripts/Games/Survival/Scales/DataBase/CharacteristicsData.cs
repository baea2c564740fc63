/*
 * Config asset of characteristic definitions: uid, start value, overall range, named state
 * intervals and the NotRange flag. Get looks a definition up by uid and returns a new
 * CharacteristicData built by Clone. Callers can therefore set Value or reassign fields without
 * touching the asset list. An unknown uid is logged and gives null.
 */
using System;
using System.Collections.Generic;
using Survival.Helpers;
using Survival.Models;
using UnityEngine;

namespace Survival.Scales.DataBase
{
    [Serializable]
    public class CharacteristicData
    {
        public string Uid;
        public int Value;
        /// <summary>
        /// When set, a loaded save always restarts this characteristic at Value.
        /// </summary>
        public bool NotRange;
        public Range CommonRange;
        public List<RangeName> Intervals;

        public CharacteristicData Clone()
        {
            var rangesNames = new List<RangeName>();
            foreach (RangeName rangesName in Intervals)
            {
                rangesNames.Add(rangesName.Clone());
            }

            return new CharacteristicData
            {
                Uid = Uid,
                Value = Value,
                NotRange = NotRange,
                CommonRange = CommonRange.Clone(),
                Intervals = rangesNames,
            };
        }
    }

    [CreateAssetMenu(menuName = "Survival/CharacteristicsData", fileName = "CharacteristicsData")]
    public class CharacteristicsData : DownloadableScriptableObject
    {
        [SerializeField]
        private List<CharacteristicData> _characteristics;

        public CharacteristicData Get(string uid)
        {
            CharacteristicData data = _characteristics.Find(c => c.Uid == uid);
            if (data != null)
            {
                return data.Clone();
            }

            Debug.LogErrorFormat("[{0}] characteristic with uid ='{1}' not found!\n", GetType(), uid);
            return null;
        }
    }
}
