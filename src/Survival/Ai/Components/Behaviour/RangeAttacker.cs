/*
 * Ranged form of the attacker: each landed attack spawns a bullet at a fire point and aims it at
 * the player. The bullet then gets its dependencies injected and is shot with the model's speed
 * and a rolled integer damage. Every spawned bullet is kept so that Pause can forward to it.
 */
using System.Collections.Generic;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components.Behaviour
{
    public class RangeAttacker : AttackerBase, IAttacker
    {
        [SerializeField]
        private Bullet _bulletPrefab;
        [SerializeField]
        private Transform _firePoint;

        private Transform _bulletParent;
        private EnemyIndex _index;
        [Inject]
        private DiContainer _diContainer;
        private List<IPause> _bullets = new List<IPause>();

        [SerializeField]
        private float _damageMin = 1f;
        [SerializeField]
        private float _damageMax = 1f;

        [SerializeField]
        private float _bulletSpeed = 1f;
        [SerializeField]
        private float _bulletDistance = 15f;

        /// <summary>
        /// Hides the base setter, so a call through an AttackerBase reference pauses only the
        /// attacker, not its bullets.
        /// </summary>
        public new bool Pause
        {
            set
            {
                base.Pause = value;
                foreach (var bullet in _bullets)
                {
                    bullet.Pause = value;
                }
            }
        }

        public void Initialize(IAlive alive, IAttackAnimation animation, EnemyModel model, float reaction)
        {
            Initialize(alive, animation, model.RangeSpitting, model.AttackSpeed, reaction);
            _damageMin = model.MinDamage;
            _damageMax = model.MaxDamage;
            _bulletSpeed = model.BulletSpeed;
            _index = model.Index;
            if (_firePoint == null)
            {
                // Falls back to this transform so shooting still works, and logs the prefab name.
                _firePoint = transform;
                Debug.LogErrorFormat(
                    "[{0}] in {1} prefab Fire Point field is null", GetType(), transform.parent.name);
            }

            // Bullets are parented to this object's grandparent, so the transform needs two
            // ancestors.
            _bulletParent = transform.parent.transform.parent;
        }

        protected override void DoAttack()
        {
            // Uses the same inclusive integer roll as the melee attacker.
            var damage = _random.Next((int)_damageMin, (int)_damageMax + 1);
            var offset = _player.position - transform.position;
            var point = _firePoint.position;
            // Aimed along the line from this object to the player, not from the fire point.
            var bullet = Instantiate(_bulletPrefab, point, Quaternion.LookRotation(offset), _bulletParent);
            // Injection must come before Shoot so the bullet's injected fields are set.
            _diContainer.Inject(bullet);
            _bullets.Add(bullet);
            bullet.Shoot(_bulletSpeed, damage, _bulletDistance, _index);
        }
    }
}
