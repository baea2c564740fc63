/*
 * A projectile that flies along its forward axis each unpaused frame until its range is used up,
 * then destroys itself. When it enters a trigger on a collider tagged "Player", it fires both
 * damage signals with its damage value, the second one with its position, and then destroys
 * itself.
 */
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components.Behaviour
{
    public class Bullet : MonoBehaviour, IPause
    {
        [Inject]
        private Signals.Damage _damage;
        [Inject]
        private Signals.DamageWithPosition _damageWithPosition;

        private float _speed;
        private int _damageValue;
        private float _distance;
        private EnemyIndex _index;

        public bool Pause { private get; set; }

        /// <summary>
        /// Must be called before the first unpaused Update. Otherwise the distance is still 0 and
        /// the bullet is destroyed at once.
        /// </summary>
        public void Shoot(float speed, int damage, float distance, EnemyIndex index)
        {
            _speed = speed;
            _damageValue = damage;
            _distance = distance;
            _index = index;
        }

        private void Update()
        {
            if (Pause)
                return;

            var step = _speed * Time.deltaTime;
            transform.position += transform.forward * step;
            // Range counts down by the distance travelled. For example, speed 20 at 0.02-second
            // frames moves 0.4 per frame, so a distance of 10 lasts 25 frames.
            _distance -= step;
            if (_distance <= 0f)
                Destroy(gameObject);
        }

        private void OnTriggerEnter(Collider other)
        {
            // A null index means Shoot has not run yet or the bullet has already hit, so no damage
            // is dealt.
            if (_index == null || !other.CompareTag("Player"))
                return;

            _damage.Fire(_index.Uid, _damageValue);
            _damageWithPosition.Fire(_index.ToString(), _damageValue, transform.position);
            // Cleared because Destroy only takes effect at the end of the frame, and a second
            // trigger in the meantime must not deal damage twice.
            _index = null;
            Destroy(gameObject);
        }
    }
}
