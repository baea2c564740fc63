/*
 * Runs a swimming zombie's attack. Each attack damages the player at most once if in range,
 * removes raft pieces beneath the zombie on a timer, shakes the camera and records analytics.
 * MeleeAttack parses the range, damage and rate and turns shaking on. Update runs DestroyRaft
 * whenever its timer has passed. While a hit is pending, Update clears small construction pieces
 * and hits the player once in range; one delay later it reports Done. DestroyRaft removes the
 * nearest floor-level piece, sinks the zombie and reports AddAction. Stop sends the fight
 * analytics, and Pause and Resume control tweens, audio and shaking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Utils;
using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using ModestTree;
using Setting.Models;
using Signals;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;
using Marker = Markers.Models.Marker;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI
{
    public class SwimmerAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        #region Injected
        [Inject] private Movement _player;
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private Builder _builder;
        [Inject] private AnalyticsManager _analytics;
        [Inject] private GameSettings _settings;

        #endregion
        
        [SerializeField] private AudioClip _attackSound;
        [SerializeField] private AudioClip _destroyRaft;
        [SerializeField] private float _timeToDestroyRaft;
        private AudioSource _audio;
        private float _attackDistance;
        private bool _isAttack;
        private int _damageToPlayer;
        private float _timeToNextPlayerAttack;
        private float _countTime;
        private float _vibrateTime;
        private bool _isPause;
        private float _timerForNextDestroy;
        /// <summary>
        /// Counts removed construction elements per Element string. Stop sends it as the
        /// fight.damage event.
        /// </summary>
        private Dictionary<string, int> _destroyedBuildings = new Dictionary<string, int>();
        private Animator _cameraAnimator;
        private string _uid;
        private bool _isAlreadyKickPlayer;
        private Animator _animator;

        /// <summary>
        /// When parameters is null, the previous range, damage and rate are kept.
        /// </summary>
        public void MeleeAttack(params string[] parameters)
        {
            CheckParameters(parameters);
            SetScreenAnim(true);
            
            _isAttack = true;
        }

        /// <summary>
        /// [1] goes through Int32.Parse, so it must be a whole number. [2] is attacks per second,
        /// so "2" becomes a 0.5 s delay. Zeroing _countTime makes completion wait for a new hit.
        /// </summary>
        private void CheckParameters(string[] parameters)
        {
            if (parameters == null)
                return;
            
            _attackDistance = float.Parse(parameters[0]);
            _damageToPlayer = Int32.Parse(parameters[1]);
            _timeToNextPlayerAttack = 1f / float.Parse(parameters[2]);
            _countTime = 0;
        }

        private void Update()
        {
            if (_isPause)
                return;

            if (_isAttack)
            {
                // A value of zero means disarmed. DestroyRaft re-arms the timer, so while
                // attacking a raft piece is removed every _timeToDestroyRaft seconds.
                if (_timerForNextDestroy != 0f && _timerForNextDestroy < Time.time)
                {
                    DestroyRaft();
                }
                
                // Non-zero damage means a hit is pending. It is zeroed once delivered, so each
                // MeleeAttack deals at most one hit.
                if (_damageToPlayer != 0)
                {
                    KillExtraObjects();
                    if (CheckPlayerNear())
                    {
                        Debug.Log("attack = " + _damageToPlayer);
                        _damage.Fire("Zombie", _damageToPlayer);
                        _damageWithPosition.Fire("Zombie", _damageToPlayer, transform.position);
                        _damageToPlayer = 0;
                        // Done is reported one delay after the hit; with rate 0.5 that is 2
                        // seconds later.
                        _countTime = _timeToNextPlayerAttack + Time.time;

                        // The fight.attack event is sent only on the first hit in this component's
                        // lifetime.
                        if (!_isAlreadyKickPlayer)
                        {
                            _isAlreadyKickPlayer = true;
                            _analytics.Event("fight.attack");
                        }
                    }
                }
                else if (_countTime != 0 && Time.time > _countTime)
                {
                    _isAttack = false;
                    _countTime = 0;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                }
            }
        }
        
        private void DestroyRaft()
        {
            Debug.Log("Destroy raft");
            StartTimerForNextAttack();
            // Keeps only colliders whose y is exactly 0 and sorts them nearest first. The first
            // one carrying a ConstructionInstance is removed, and the loop breaks, so at most one
            // piece goes per call.
            var hitColliders = Physics.OverlapSphere(transform.position, 0.8f);
            Debug.Log("hitcoll=" + hitColliders.Length);
            if (hitColliders.Length > 0)
            {
                var flooredElements = hitColliders.ToList().FindAll(f => f.transform.position.y == 0);
                var sortedHitColls = flooredElements.OrderBy(f => Vector3.Distance(f.transform.position, this.transform.position));

                foreach (var hit in sortedHitColls)
                {
                    var element = hit.GetComponent<ConstructionInstance>();
                    if (element != null)
                    {
                        Debug.Log("remove "+element.Uid);
                        PlaySound(_destroyRaft);
                        _builder.RemoveObject(element.Uid);
                        AddToAnalytics(element.Element);
                        SetScreenAnim(false);

                        // Sinks 0.33 over 0.2 s, then Wait2 reports AddAction.
                        transform.DOMoveY(transform.position.y - 0.33f, 0.2f)
                            .OnComplete(Wait2);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Re-inserts the incremented count after removing it, so a first removal records 1 and a
        /// third records 3.
        /// </summary>
        private void AddToAnalytics(string element)
        {
            if (_destroyedBuildings.ContainsKey(element))
            {
                var value = _destroyedBuildings.GetValueAndRemove(element);
                _destroyedBuildings.Add(element, ++value);
            }
            else
            {
                _destroyedBuildings.Add(element, 1);
            }
        }

        private void Wait2()
        {
            _enemyActionDone.Fire(_uid, TypeEndAction.AddAction);
        }
        
        /// <summary>
        /// Removes every ConstructionInstance on layer 0 within 0.35. Unlike DestroyRaft it does
        /// not filter by height and removes more than one.
        /// </summary>
        private void KillExtraObjects()
        {
            var hitColliders = Physics.OverlapSphere(transform.position, 0.35f);
            if (hitColliders.Length > 0)
            {
                foreach (var hit in hitColliders)
                {
                    if (hit.gameObject.layer == 0)
                    {
                        var element = hit.GetComponent<ConstructionInstance>();
                        if (element != null)
                        {
                            _builder.RemoveObject(element.Uid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Caches the main camera's Animator. _vibrateTime records the start time when shaking is
        /// on and is zero when it is off.
        /// </summary>
        private void SetScreenAnim(bool cond)
        {
            if (_cameraAnimator == null)
            {
                _cameraAnimator = Camera.main.GetComponent<Animator>();
            }

            if (_cameraAnimator != null)
            {
                _cameraAnimator.SetBool("Shaking", cond);
            }

            _vibrateTime = !cond ? 0 : Time.time;
        }

        /// <summary>
        /// Acts once every 4 seconds while shaking. The player's distance from the world origin,
        /// not from the zombie, decides the effect: under 250 it vibrates, over 250 it stops
        /// shaking, and at exactly 250 neither happens.
        /// </summary>
        private void Vibration()
        {
            if (_vibrateTime != 0f && _vibrateTime < Time.time)
            {
                if (_settings != null)
                {
                    if (_player.Position.magnitude < 250)
                    {
                        _settings.HandleVibration();
                    }
                }

                _vibrateTime = Time.time + 4;
                if (_player.Position.magnitude > 250)
                {
                    if (_cameraAnimator == null)
                    {
                        _cameraAnimator = Camera.main.GetComponent<Animator>();
                    }

                    if (_cameraAnimator != null)
                    {
                        _cameraAnimator.SetBool("Shaking", false);
                    }
                }
            }
        }

        public void StartTimerForNextAttack()
        {
            Debug.Log("set_timer");
            _timerForNextDestroy = Time.time + _timeToDestroyRaft;
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
        }

        /// <summary>
        /// Inclusive, so a player exactly at the range is hit.
        /// </summary>
        private bool CheckPlayerNear()
        {
            var distance = (transform.position - _player.Position).magnitude;
            return distance <= _attackDistance;
        }

        /// <summary>
        /// Silent while paused. The AudioSource is fetched lazily on first use.
        /// </summary>
        private void PlaySound(AudioClip clip)
        {
            if (_isPause)
                return;

            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }
            _audio.PlayOneShot(clip);
        }

        public ConstructionInstance GetNearObject()
        {
            return null;
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }
        
        /// <summary>
        /// A speed of 0 is left unchanged, so a frozen animator stays frozen.
        /// </summary>
        private void SetAnimationSpeed(float speed)
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            if (_animator != null && _animator.speed != 0)
            {
                _animator.speed = speed;
            }
        }

        /// <summary>
        /// Disarms the raft timer and the attack, then sends a "win" result and the
        /// destroyed-element counts.
        /// </summary>
        public void Stop()
        {
            SetScreenAnim(false);
            _timerForNextDestroy = 0;
            _isAttack = false;
            
            _analytics.Event("fight.end", new Dictionary<string, object> {{"result", "win"} });
            _analytics.Event("fight.damage", _destroyedBuildings);
        }

        /// <summary>
        /// The flag guard makes repeat calls do nothing. DOPause also halts an in-progress sink
        /// tween.
        /// </summary>
        public void Pause()
        {
            if (_isPause)
                return;
            
            transform.DOPause();
            _isPause = true;
            SetScreenAnim(false);
            if (_audio != null)
            {
                _audio.Pause();
            }
        }

        /// <summary>
        /// Turns shaking back on only if the attack is still active.
        /// </summary>
        public void Resume()
        {
            if (!_isPause)
                return;
            
            transform.DOPlay();
            _isPause = false;
            if (_audio != null)
            {
                _audio.UnPause();
            }

            if (_isAttack)
            {
                SetScreenAnim(true);
            }
        }

        
        public void Shot()
        {
            PlaySound(_attackSound);
        }
    }
}
