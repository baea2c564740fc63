/*
 * Downloadable asset listing the enemy setup for each island. Get finds the setup whose Index
 * equals the given one and logs and returns null when there is none. GetEnemies uses that setup
 * for a weighted draw without replacement and returns a flat list of enemy indices, one per
 * spawned enemy.
 */
using System.Collections.Generic;
using Survival.Activities;
using Survival.Ai.Enemy.Models;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.Data.Enemies
{
    [CreateAssetMenu(menuName = "Enemy/EnemiesOnIslands", fileName = "EnemiesOnIslands")]
    public class EnemiesOnIslands : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_eoi")]
        [SerializeField] private List<EnemiesOnIsland> _eoi;

        public EnemiesOnIsland Get(Index index)
        {
            var isl = _eoi.Find(e => e.Index == index);
            if (isl == null)
            {
                Debug.Log("[EnemiesOnIslands] can't find island with index = " + index.GetUid());
                return null;
            }

            return isl;
        }

        public List<EnemyIndex> GetEnemies(Index islandIndex)
        {
            var result = new List<EnemyIndex>();
            var islandEnemies = Get(islandIndex);
            if (islandEnemies == null)
            {
                return result;
            }
            
            var length = islandEnemies.Enemies.Count;
            
            if (length <= 0)
            {
                Debug.LogError("[EnemiesOnIslandManager] islandEnemies.Enemies.Count <= 0. Return empty enemies list.");
                return result;
            }

            var maxChance = 0;
            var enemies = new List<EnemyOnIsland>();
            foreach (var enemy in islandEnemies.Enemies)
            {
                maxChance += enemy.Chance;
                // Works on a separate list of copies, so removing picked entries below leaves the
                // asset's own list intact.
                enemies.Add(enemy.Clone());
            }

            // Int Random.Range excludes its upper bound, hence Max + 1, so Min 1 Max 3 yields 1 to
            // 3. The result is capped at the number of entries because each entry can be picked
            // only once.
            var count = Random.Range(islandEnemies.Min, islandEnemies.Max + 1);
            if (count > length)
                count = length;
            
            // Each round rolls in [0, maxChance) and walks the running sum of weights. For weights
            // 10 and 30, maxChance is 40, and a roll of 25 misses the first band [0,10) and lands
            // in [10,40). The picked entry adds GetCount() copies of its Index and is removed, and
            // its weight is subtracted. The loop ends when count reaches 0 or no weight remains,
            // so zero-Chance entries are never picked.
            while (count > 0 && maxChance > 0)
            {
                var randomChance = Random.Range(0, maxChance);
                float currentSum = 0;

                for (int i = 0, ilen = enemies.Count; i < ilen; i++)
                {
                    var enemy = enemies[i];
                    if (randomChance >= currentSum && randomChance < currentSum + enemy.Chance)
                    {
                        for (int j = 0, jlen = enemy.GetCount(); j < jlen; j++)
                        {
                            result.Add(enemy.Index);
                        }

                        enemies.RemoveAt(i);
                        maxChance -= enemy.Chance;
                        count--;
                        break;
                    }

                    currentSum += enemies[i].Chance;
                }
            }

            return result;
        }

        /// <summary>
        /// Empties the island list; Get then returns null for every index.
        /// </summary>
        public override void Clear() => _eoi.Clear();
    }
}
