/*
 * Adds an enemy map marker, timed health restoration and a death animation with a completion
 * callback to the DamageView base. CreateEnemyMarker and DestroyEnemyMarker register and
 * unregister one marker, and RestoreHP arms a once-per-second callback that LateUpdate drives.
 * StartDieAnimation starts a GameTimer, and OnEndDieAnimation runs the callback when that timer's
 * end signal arrives. Start subscribes to the end signal and looks up the UIGameWorldRaycast;
 * OnDisable unsubscribes.
 */
using System;
using Acme.Utils;
using DamageSystem;
using Markers.Models;
using Survival.Ai.Enemy.Models;
using Installers;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Enemy
{
    public class BaseDamageableView : DamageView
    {
        [Inject]
        protected GameTimer _gameTimer;
        [Inject]
        protected EndGameTimer _endGameTimer;

        protected float _timeForRestoreHP;
        protected Action<bool> _restoreHP;
        protected float _startTimeRestoreHP;

        protected Marker _markerForEnemy;
        protected int _idDie;

        private Action _dieAnimation;
        protected UIGameWorldRaycast _caster;

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void OnDie()
        {
        }

        public virtual void CreateEnemyMarker(bool pulse)
        {
            // Creates at most one marker until DestroyEnemyMarker clears it.
            if (_markerForEnemy == null)
            {
                _markerForEnemy = new Marker(_model.Uid + gameObject.GetInstanceID(), _model.MarkerIcon,
                    transform.position, 0.1f,
                    new Color(0.83137255f, 0.09411765f, 0.09411765f), new Color(0.83137255f, 0.09411765f, 0.09411765f),
                    pulse,
                    0.66f, () =>
                    {
                        // Unity's null test, so a destroyed or missing caster skips the attack.
                        if (_caster)
                        {
                            _caster.AttackEnemy(this);
                        }
                    })
                {
                    NewRomb = "Romb"
                };

                _listenMarker.Fire(_markerForEnemy);
            }
        }

        public void DestroyEnemyMarker()
        {
            if (_markerForEnemy != null)
            {
                _unlistenMarker.Fire(_markerForEnemy);
                _markerForEnemy = null;
            }
        }

        public void RestoreHP(float timeForRestoreToFull, Action<bool> restore)
        {
            Debug.Log("RESTORE HP");
            // Absolute end time; zero means no restoration is running.
            _timeForRestoreHP = timeForRestoreToFull + Time.time;
            _startTimeRestoreHP = Time.time;
            _restoreHP = restore;
        }

        public void StopRestoreHP()
        {
            _timeForRestoreHP = 0f;
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            ScaleMarker(_markerForEnemy, Vector3.up);

            // Example: RestoreHP(3, cb) at time 10 ends at 13. The callback fires with false near
            // 11 and 12, then with true near 13, and restoration stops.
            if (_timeForRestoreHP > 0f)
            {
                var dt = Time.time - _startTimeRestoreHP;
                if (dt >= 1f)
                {
                    // Resets the tick start to the current frame time, so the next tick is
                    // measured from when this one ran.
                    _startTimeRestoreHP = Time.time;
                    if (_startTimeRestoreHP >= _timeForRestoreHP)
                    {
                        _timeForRestoreHP = 0f;
                        _restoreHP(true);
                    }
                    else
                    {
                        _restoreHP(false);
                    }
                }
            }
        }

        public void StartDieAnimation(string uid, float delay, Action endAnimation = null)
        {
            var animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger(uid);
            }

            if (endAnimation != null)
            {
                // Keeps the timer id so that only this timer's end runs the callback.
                _idDie = _gameTimer.Start(delay, true, false);
                _dieAnimation = endAnimation;
            }
        }

        private void Start()
        {
            _endGameTimer.Listen(OnEndDieAnimation);
            _caster = FindObjectOfType<UIGameWorldRaycast>();
        }

        private void OnDisable()
        {
            _endGameTimer.Unlisten(OnEndDieAnimation);
        }

        private void OnEndDieAnimation(int index)
        {
            // Ignores end signals from other timers.
            if (index == _idDie && _dieAnimation != null && gameObject != null)
            {
                _dieAnimation();
            }
        }
    }
}
