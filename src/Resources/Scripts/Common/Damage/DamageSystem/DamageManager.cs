/*
 * Routes damage to objects by tag. Only the Enemy tag is handled, through the enemy manager from
 * EnemyFabric, and each hit is reported to statistics under two keys.
 */
using DamageSystem.HelthBar;
using Statistics.Signals;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;

namespace DamageSystem
{
    public class DamageManager
    {
        private readonly EnemyFabric _enemyFabric;
        private readonly Construct.Controllers.Builder _builder;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly HealthBarManager _barManager;

        public DamageManager(EnemyFabric enemyFabric, HealthBarManager barManager, Construct.Controllers.Builder builder, StatisticsAdd statisticsAdd)
        {
            _enemyFabric = enemyFabric;
            _builder = builder;
            _statisticsAdd = statisticsAdd;
            _barManager = barManager;
        }

        /// <summary>
        /// Returns true only when damage was applied. It returns false for any other tag, for an
        /// object with no enemy manager, or for a value of exactly zero. Example: an enemy hit for
        /// 12 fires player.damage.&lt;uid&gt; and show.damage.&lt;truncated uid&gt;, each with 12.
        /// </summary>
        public bool DoDamage(GameObject gameObject, float value)
        {
            switch (gameObject.tag)
            {
                case "Enemy":
                {
                    var enemy = _enemyFabric.GetManager(gameObject);
                    if (enemy == null)
                        return false;

                    if (value == 0)
                        return false;

                    enemy.DoDamage(value);
                    
                    _statisticsAdd.Fire($"player.damage.{enemy.GetUid}", value);

                    _statisticsAdd.Fire($"show.damage.{enemy.GetTruncateUid}", value);

                    return true;
                }
            }

            return false;
        }
    }
}
