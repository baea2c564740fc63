/*
 * Asset holding EnemyManagerData entries. Get looks one up by uid, and when none matches it logs
 * an error and returns null.
 */
using System.Collections.Generic;
using Survival.Ai.Enemy.Models;
using UnityEngine;
using System.Linq;

namespace Survival.Islands.Data.Enemies
{
    [CreateAssetMenu(menuName = "Enemy/Managers", fileName = "Managers")]
    public class Managers : ScriptableObject
    {
        [SerializeField] private EnemyManagerData[] _enemiesManagersData;

        public EnemyManagerData Get(string uid)
        {
            var manager = GetEnemiesManagers().Find(m => m.Uid == uid);

            if (manager == null)
            {
                Debug.LogError($"[Survival.Islands.Data.Enemies.Managers] can't find manager for enemy with uid = {uid}.\nAnd return null.");
            }
            
            return manager;
        }

        /// <summary>
        /// Builds a fresh List from the array on every call, so each Get allocates; when uids
        /// repeat, Find returns the first entry.
        /// </summary>
        public List<EnemyManagerData> GetEnemiesManagers() =>
            _enemiesManagersData.ToList();
    }
}
