/*
 * Identifies an enemy configuration by Uid and Level; both equality and the "Uid.Level" string are
 * built from these two fields, and UniqueUid takes part in neither.
 */
using System;
using UnityEngine;

namespace Survival.Ai.Enemy.Models
{
    [Serializable]
    public class EnemyIndex
    {
        public string Uid;
        public int Level;

        [HideInInspector]
        public string UniqueUid;

        public EnemyIndex(string uid, int level)
        {
            Uid = uid;
            Level = level;
        }

        /// <summary>
        /// For Uid "Shark" and Level 2 this gives "Shark.2".
        /// </summary>
        public string Index => $"{Uid}.{Level}";

        public static bool operator ==(EnemyIndex x, EnemyIndex y)
        {
            if((object)x == null || (object)y == null)
            {
                // With a null operand the result is true only when both are null, via XOR of the
                // two null checks.
                return !((object)x == null ^ (object)y == null);
            }
            return x.Uid == y.Uid && x.Level == y.Level;
        }

        public static bool operator !=(EnemyIndex x, EnemyIndex y)
        {
            return !(x == y);
        }

        public new string ToString()
        {
            return Index;
        }
    }
}
