/*
 * Tracks enemy health, updates its health bar and plays hit and death animations on the
 * IMortalAnimation passed to Initialize. Damage lowers health; at zero or below it hides the bar
 * and starts a coroutine. That coroutine waits for the death animation, then calls
 * CreateMarkerForPickUp from the DamageView base; Destroy hands off to OnPickup. Initialize must
 * run before Damage, because it sets the animator and creates the bar.
 */
using System.Collections;
using DamageSystem;
using DamageSystem.HelthBar;
using DamageSystem.HealthBar;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components.Behaviour
{
    public class Mortal : DamageView, IMortal
    {
        [SerializeField]
        private float _health = 1000f;
        [SerializeField]
        private float _maxHealth = 1000f;
        [SerializeField]
        private float _timeForDying = 1f;

        [Inject]
        private EnemyFabric _enemyFabric;

        [Inject]
        private HealthBarManager _barManager;

        private UIHealthBarPanel _healthBar;
        private IMortalAnimation _animator;

        public void Initialize(IMortalAnimation animator, float health)
        {
            _animator = animator;
            _health = health;
            _maxHealth = _health;
            _healthBar = _barManager.Create(gameObject);
        }

        public bool Damage(float damage)
        {
            // A disabled component ignores hits and reports the enemy as not killed.
            if (enabled == false)
                return false;

            OnDamage();
            _health -= damage;
            _animator.GetHit();
            if (_health <= 0)
            {
                _healthBar.Show(false);
                _healthBar.AvailableToShow = false;
                StartCoroutine(Die());
                return true;
            }

            // Example: max 100 and health 70 after a 30-point hit give 0.7.
            _healthBar.SetNormalizedValue(_health/_maxHealth);
            _healthBar.AvailableToShow = true;
            return false;
        }

        private IEnumerator Die()
        {
            _animator.Die();
            yield return new WaitForSeconds(_timeForDying);
            CreateMarkerForPickUp();
        }

        public void Destroy()
        {
            OnPickup();
        }
    }
}
