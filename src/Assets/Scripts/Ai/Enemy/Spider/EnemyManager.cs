/*
 * Runs the lifecycle of one spider enemy around a brain object. Initialiaze must run first. It
 * stores the GameObject and model.Clone(), picks SpittingSpiderBrain or SpiderBrain from the
 * model's index uid, and finds or adds the EnemyMarker. Pause, resume, damage and destroy calls
 * then go to the brain. When a hit kills the spider, the body becomes a drop container, the marker
 * is removed, experience is granted and the destroy signal fires. Zenject fills the fields marked
 * [Inject].
 */
using System;
using Acme.Analytics;
using Survival.Ai.Components;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using DropContainers01;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Spider
{
    public class EnemyManager : IEnemyManager, IDestroy
    {
        [Inject] private AnalyticsManager _analytics;

        [Inject] protected readonly AddExpirience _addExpirience;

        private EnemyModel _model;
        private GameObject _obj;
        private DropContainerComponent _dropContainer;
        private EnemyMarker _enemyMarker;
        private IEnemyController _brain;
        [Inject] private EnemyCreate _enemyCreate;
        [Inject] private EnemyDestroy _enemyDestroy;

        /// <summary>
        /// Joins the model uid and the GameObject's instance id, so "Spider" and 12345 give
        /// "Spider12345". Enemies that share a model still get different ids.
        /// </summary>
        public string GetUid { get => GetTruncateUid + _obj.GetInstanceID(); }

        public string GetTruncateUid { get => _model.Uid; }

        public EnemyModel GetModel { get => _model; }

        public GameObject GetObject { get => _obj; }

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
            _enemyMarker.DestroyMarker();
        }

        public void Initialiaze(GameObject obj, EnemyModel model)
        {
            _obj = obj;
            _model = model.Clone();
            // The brain type comes from the argument's Index.Uid, while the marker below uses the
            // stored model's Uid.
            if (model.Index.Uid == "SpittingSpider")
            {
                _brain = new SpittingSpiderBrain(_obj, _model);
            }
            else
            {
                _brain = new SpiderBrain(_obj, _model);
            }
            _dropContainer = _obj.GetComponent<DropContainerComponent>();
            _enemyMarker = _obj.GetComponent<EnemyMarker>();
            // A prefab without an EnemyMarker is logged as an error but still gets one added, so
            // the Initialize call below always has a marker.
            if (_enemyMarker == null)
            {
                Debug.LogErrorFormat("[{0}] can't find {1} in prefab {2}", this.GetType(),
                    typeof(EnemyMarker), _obj.name);
                _obj.AddComponent<EnemyMarker>();
                _enemyMarker = _obj.GetComponent<EnemyMarker>();
            }

            _enemyMarker.Initialize(_model.Uid, _model.MarkerIcon);
        }

        public void StartEnemy()
        {
            _analytics.Event("fight.start");
            _enemyCreate.Fire(this);
        }

        public void DoDamage(float damage)
        {
            // The brain returns true only on the hit that leaves it dead.
            if (_brain.Damage(damage))
            {
                OnDie();
            }
        }

        private void OnDie()
        {
            MakeDropContainer();
            _enemyMarker.DestroyMarker();
            _addExpirience.Fire(GetModel.Exp);
        }

        private void MakeDropContainer()
        {
            _dropContainer.enabled = true;
            // Changing the layer and disabling the move collider and character controller turn the
            // body into a drop container instead of a moving enemy. Either component may be
            // missing, so each is checked for null first.
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            Transform moveCollider = _obj.transform.Find("MoveCollider");
            if (moveCollider != null)
            {
                moveCollider.GetComponent<CapsuleCollider>().enabled = false;
            }
            CharacterController characterController = _obj.GetComponent<CharacterController>();
            if (characterController != null)
            {
                characterController.enabled = false;
            }
            _enemyDestroy.Fire(this);
        }
    }
}
