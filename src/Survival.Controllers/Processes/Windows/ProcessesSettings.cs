/*
 * Asset holding the purchasable process timer offers and the slot limits. GetCosts and GetTimes
 * return arrays aligned by index with the timer list, so entry i of each describes the offer that
 * GetTimer(i) returns. MaxStart and MaxFinish expose the fields under the Android header.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Controllers.Windows
{
    [CreateAssetMenu(menuName = "Settings/Processes", fileName = "Processes")]
    public class ProcessesSettings : ScriptableObject
    {
        [Header("Timers")]
        [SerializeField] private ProcessTimer[] _timers;
        [SerializeField] private ProcessTimer[] _paidTimers;
        [Header("Android")]
        [SerializeField] private int _maxStart = 5;
        [SerializeField] private int _maxFinish = 8;
        [Header("IOS")]
        [SerializeField] private int _maxStartIOS = 3;
        [SerializeField] private int _maxFinishIOS = 8;

        public int MaxStart => _maxStart;
        public int MaxFinish => _maxFinish;

        /// <summary>
        /// An index outside the timer array throws IndexOutOfRangeException.
        /// </summary>
        public ProcessTimer GetTimer(int index) => _timers[index];

        /// <summary>
        /// Builds a new array on each call, so callers can change it freely. An empty timer list
        /// gives an empty array.
        /// </summary>
        public int[] GetCosts()
        {
            int[] result = new int[_timers.Length];
            for (int i = 0; i < _timers.Length; i++)
            {
                result[i] = _timers[i].Cost;
            }
            return result;
        }

        public int[] GetTimes()
        {
            int[] result = new int[_timers.Length];
            for (int i = 0; i < _timers.Length; i++)
            {
                result[i] = _timers[i].Time;
            }
            return result;
        }
        
        [Serializable]
        public class ProcessTimer
        {
            public int Time;
            public int Cost;
        }
    }
}
