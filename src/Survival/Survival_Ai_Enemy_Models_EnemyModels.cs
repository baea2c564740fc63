/*
 * Downloadable list of every EnemyModel, searched by EnemyIndex equality on Uid and Level.
 */
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Ai.Enemy.Models
{
    [CreateAssetMenu(menuName = "Enemy/EnemyDescriptions", fileName = "EnemyDescriptions")]
    public class EnemyModels : DownloadableScriptableObject
    {
#pragma warning disable 169
#pragma warning disable 649
        [FormerlySerializedAs("_enemies")] [SerializeField]
        private List<EnemyModel> _enemies;
#pragma warning restore 169
#pragma warning restore 649

        public EnemyModel Get(EnemyIndex index)
        {
            // The match uses EnemyIndex ==, so Uid and Level must both agree; a miss logs and
            // falls back to the first entry, and an empty list then throws on _enemies[0].
            var result = _enemies.Find(f => f.Index == index);
            if (result != null) return result;
            Debug.LogError("[EnemyModels] can't find EnemyModel with Index = " + index.ToString());
            return _enemies[0];
        }

        public List<EnemyModel> GetAll()
        {
            // Returns the live list, not a copy.
            return _enemies;
        }

        public override void Clear()
        {
            _enemies.Clear();
        }
    }
}
