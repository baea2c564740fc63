/*
 * Per-instance manager for a crab enemy. Initialiaze creates its CrabBrain and must run before any
 * other member; the other members forward pause, resume, destroy and damage to the brain. When
 * damage kills the crab, it turns the body into a drop container, announces the destruction and
 * awards the model's experience.
 */
using Acme.Analytics;
using DropContainers01;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Crab
{
    public class CrabManager : IEnemyManager
    {
        private EnemyModel _model;
        private GameObject _obj;
        private DropContainerComponent _dropContainer;
        private IEnemyController _brain;

        [Inject]
        private AnalyticsManager _analytics;

        [Inject]
        protected readonly AddExpirience _addExpirience;

        [Inject]
        private EnemyDestroy _enemyDestroy;

        /// <summary>
        /// Combines the model uid with the instance id, so crabs of one model get distinct ids.
        /// </summary>
        public string GetUid => GetTruncateUid + _obj.GetInstanceID();
        public string GetTruncateUid => _model.Uid;
        public EnemyModel GetModel => _model;
        public GameObject GetObject => _obj;

        public void Pause()
        {
            _brain.Pause = true;
        }

        public void Resume()
        {
            _brain.Pause = false;
        }

        public void Destroy()
        {
            _brain.Destroy();
        }

        public void Initialiaze(GameObject obj, EnemyModel model)
        {
            _obj = obj;
            // The brain and all getters work on the value returned by Clone.
            _model = model.Clone();
            _brain = new CrabBrain(obj, _model);
            _dropContainer = obj.GetComponent<DropContainerComponent>();
        }

        public void StartEnemy()
        {
            _analytics.Event("fight.start");
        }

        public void DoDamage(float damage)
        {
            if (_brain.Damage(damage))
            {
                // The brain reports true when the crab's health is at or below zero.
                OnDie();
            }
        }

        private void OnDie()
        {
            MakeDropContainer();
            _addExpirience.Fire(GetModel.Exp);
        }

        private void MakeDropContainer()
        {
            _dropContainer.enabled = true;
            // Disabling the collider and the CharacterController as well keeps the body from
            // moving or blocking; the Mover skips moving once the CharacterController is off.
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            // Transform.Find looks only at direct children, by name.
            var moveCollider = _obj.transform.Find("MoveCollider");
            if (moveCollider != null)
            {
                moveCollider.GetComponent<CapsuleCollider>().enabled = false;
            }

            var characterController = _obj.GetComponent<CharacterController>();
            if (characterController != null)
            {
                characterController.enabled = false;
            }

            _enemyDestroy.Fire(this);
        }
    }
}
