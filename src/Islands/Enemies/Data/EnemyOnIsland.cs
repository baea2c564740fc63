/*
 * One weighted candidate enemy on an island, with a Chance weight and a Min–Max spawn count, used
 * by EnemiesOnIslands.GetEnemies.
 */
using System;
using Survival.Ai.Enemy.Models;

namespace Survival.Islands.Data.Enemies
{
    using UnityEngine;
    
    [Serializable]
    public class EnemyOnIsland
    {
        [HideInInspector] public string Header;
        
        [HideInInspector]
        public EnemyIndex Index;
        public string Uid => Index.ToString();
        public int Min;
        public int Max;
        public int Chance;

        /// <summary>
        /// Inclusive range, so Min 2 Max 4 returns 2, 3 or 4.
        /// </summary>
        public int GetCount()
        {
            return UnityEngine.Random.Range(Min, Max + 1);
        }
        
        /// <summary>
        /// New instance carrying every serialized field, including the hidden Header and Index.
        /// </summary>
        public EnemyOnIsland Clone()
        {
            return new EnemyOnIsland
            {
                Header = Header,
                Index = Index,
                Min = Min,
                Max = Max,
                Chance = Chance
            };
        }
    }
}
