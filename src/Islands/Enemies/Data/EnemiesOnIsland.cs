/*
 * Serializable enemy setup for one island: the candidate enemies, and a Min–Max range for how many
 * of them EnemiesOnIslands.GetEnemies picks.
 */
using UnityEngine.Serialization;
using System.Collections.Generic;
using Survival.Activities;
using UnityEngine;

namespace Survival.Islands.Data.Enemies
{
    [System.Serializable]
    public class EnemiesOnIsland
    {
        [HideInInspector] public string Header;

        [HideInInspector]
        public Index Index;
        public int Min;
        public int Max;
        public List<EnemyOnIsland> Enemies;

        /// <summary>
        /// Copies the Index uid into the hidden Header field, which stays stale until this is
        /// called again.
        /// </summary>
        public void Initialize()
        {
            Header = Index.GetUid();
        }
    }
}
