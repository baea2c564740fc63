/*
 * Melee form of the attacker: on each landed attack it rolls an integer damage from the model's
 * range and fires two damage signals for the enemy's index. This Initialize must be used rather
 * than the base overload so that _index is set before the first attack.
 */
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components.Behaviour
{
    public class MeleeAttacker : AttackerBase, IAttacker
    {
        [Inject]
        private Signals.Damage _damage;
        [Inject]
        private Signals.DamageWithPosition _damageWithPosition;

        [SerializeField]
        private float _damageMin = 1f;
        [SerializeField]
        private float _damageMax = 1f;

        protected override void DoAttack()
        {
            // The bounds are truncated and the upper one is made inclusive, so min 3.7 and max 5.9
            // roll 3 to 5.
            var number = _random.Next((int)_damageMin, (int)_damageMax + 1);
            _damage.Fire(_index.Uid, number);
            _damageWithPosition.Fire( _index.ToString(), number, transform.position);
        }
        
        private EnemyIndex _index;
        public void Initialize(IAlive alive, IAttackAnimation animation, EnemyModel model, 
            float reaction)
        {
            Initialize(alive, animation, model.AttackRange, model.AttackSpeed, reaction);
            _damageMin = model.MinDamage;
            _damageMax = model.MaxDamage;
            _index = model.Index;
        }
    }
}
