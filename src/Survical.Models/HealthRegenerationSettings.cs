/*
 * Maps a level to a health regeneration amount. A negative level gives the without-canopy value,
 * and a level past the end of the array gives its last entry.
 */
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/HealthRegenerationSettings", fileName = "HealthRegenerationSettings")]
    public class HealthRegenerationSettings : ScriptableObject
    {
        [SerializeField] 
        private int _withoutCanopy;
        
        [SerializeField]
        private int[] _healthByLevel;

        public int GetAmountRegeneration(int level)
        {
            if (level < 0)
            {
                return _withoutCanopy;
            }

            if (level >= _healthByLevel.Length)
            {
                // With entries [1, 2, 4], level 1 gives 2 and level 7 gives 4. An empty array
                // fails here for any non-negative level.
                return _healthByLevel[_healthByLevel.Length - 1];
            }
            
            return _healthByLevel[level];
        }
    }
}
