/*
 * Spawns enemies through the enemy fabric, each with a random rotation about the vertical axis,
 * and tracks every one created. RemoveAllEnemies can later destroy each tracked enemy whose object
 * still exists, then forget them all.
 */
using System.Collections.Generic;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai
{
    public class EnemySpawingManagerForIsland
    {
        private readonly EnemyFabric _enemyFabric;
        private readonly List<IEnemyManager> _enemies = new List<IEnemyManager>();

        public EnemySpawingManagerForIsland(EnemyFabric enemyFabric)
        {
            _enemyFabric = enemyFabric;
        }

        public IEnemyManager Spawn(EnemyIndex index, Vector3 point)
        {
            var enemy = _enemyFabric.Create(index, point, new Vector3(0f, Random.Range(0f, 360f), 0f));
            // A null result from the fabric is returned to the caller but not tracked.
            if (enemy != null)
                _enemies.Add(enemy);
            return enemy;
        }

        public IEnemyManager Spawn(EnemyIndex index, Transform point)
        {
            return Spawn(index, point.position);
        }

        public void CreateCrab(Vector3 position)
        {
            Spawn(new EnemyIndex("Crab", 1), position);
        }

        public void RemoveAllEnemies()
        {
            foreach (var enemy in _enemies)
            {
                // Enemies whose object is already gone are skipped, and the list is cleared in
                // either case.
                if (enemy.GetObject != null)
                    _enemyFabric.Destroy(enemy.GetObject, false);
            }
            _enemies.Clear();
        }
    }
}
