/*
 * Asset listing player levels, each with an experience amount and hit points; Levels returns the
 * serialized array itself, not a copy.
 */
using System;
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Survival/PlayerLevels", fileName = "PlayerLevels")]
    public class PlayerLevels : ScriptableObject
    {
        [Serializable]
        public class Level
        {
            public int Expirience;
            public int HitPoints;
        }

        [SerializeField] private Level[] _levels;

        public Level[] Levels => _levels;
    }
}
