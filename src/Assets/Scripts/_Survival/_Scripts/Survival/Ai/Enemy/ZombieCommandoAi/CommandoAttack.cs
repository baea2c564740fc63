/*
 * Runs the melee action of a commando zombie: damaging the player, destroying nearby
 * constructions, and reporting the action's end through EnemyActionDone. MeleeAttack reads the
 * parameters, starts camera shake and sets _isAttack, after which Update checks several end
 * conditions every frame. While damage is pending, it removes construction objects that overlap
 * the zombie and hits the player once they come within range. After the hit, a cooldown decides
 * when the action ends. Stop sends fight analytics, including per-element counts of destroyed
 * buildings. Pause and Resume freeze the transform's tweens, the audio and the shake.
 */
using System;
using System.Collections.Generic;
using Construct.Controllers;
using Construct.Model;
using DG.Tweening;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using ModestTree;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommando
{
    public class CommandoAttack : MonoBehaviour , IEnemyAttack, IEnemyAct
    {
        [Inject]
        private Movement _player;
        
        [Inject]
        private Damage _damage;
        
        [Inject]
        private DamageWithPosition _damageWithPosition;

        [Inject] 
        private EnemyActionDone _enemyActionDone;

        [Inject]
        private Builder _builder;

        [Inject] 
        private Acme.Analytics.AnalyticsManager _analytics;
        
        [SerializeField] private AudioClip _attackSound;

        [SerializeField] private float _timeToAttackRaft;
        
        private AudioSource _audio;
        private float _attackDistance;
        private bool _isAttack;
        private int _damageToPlayer;
        private float _timeToNextPlayerAttack;
        private float _countTime;
        private bool _isPause;
        
        /// <summary>
        /// Deadline set by StartTimerForNextAttack. A value of 0 means no deadline.
        /// </summary>
        private float _timerForBeginAttack;
        /// <summary>
        /// True when more than three parameters are given. In that mode the action ends at once if
        /// the player is out of range.
        /// </summary>
        private bool _isAttackPlayer;
        private Animator _cameraAnimator;

        private string _uid;
        
        /// <summary>
        /// Number of removed constructions per element, sent with fight.damage on Stop.
        /// </summary>
        private Dictionary<string, int> _destroyedBuildings = new Dictionary<string, int>();
        /// <summary>
        /// Makes the fight.attack event go out at most once per component instance.
        /// </summary>
        private bool _isAlreadyKickPlayer;

        /// <summary>
        /// Null parameters keep the previous distance, damage and cooldown.
        /// </summary>
        public void MeleeAttack(params string[] parameters)
        {
            CheckParameters(parameters);

            SetScreenAnim(true);
            _isAttack = true;
        }

        /// <summary>
        /// Needs at least three entries: [0] range, [1] damage and [2] attacks per second, parsed
        /// with the current culture. The rate becomes a cooldown, so a rate of "2" gives 0.5 s. A
        /// fourth entry counts only by being present.
        /// </summary>
        private void CheckParameters(string[] parameters)
        {
            if (parameters == null)
            {
                return;
            }

            _attackDistance = float.Parse(parameters[0]);
            _damageToPlayer = int.Parse(parameters[1]);
            _timeToNextPlayerAttack = 1.0f / float.Parse(parameters[2]);
            _countTime = 0;
            _isAttackPlayer = parameters.Length > 3;

            if (_isAttackPlayer)
            {
                _timerForBeginAttack = 0;
            }
        }
        
        private void Update()
        {
            if (_isPause)
            {
                return;
            }
            
            if (_isAttack)
            {
                // When the pitch reads outside the checked range, a 0.7 s tween levels it and
                // keeps yaw and roll.
                if (transform.eulerAngles.x < -20 || transform.eulerAngles.x > 25)
                {
                    transform.DORotate(new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z), 0.7f);
                }
                
    
                // The action ends if the zombie overlaps a blocking collider or drops below y 0.
                if (!IsCanMove() || transform.position.y < -0.0f)
                {
                    _isAttack = false;
                    _countTime = 0;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                    return;
                }

                if (_timerForBeginAttack != 0 && _timerForBeginAttack < Time.time)
                {
                    _timerForBeginAttack = 0;
                    _isAttack = false;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                }

                // A nonzero _damageToPlayer means a hit is still pending. After the hit it is
                // zeroed and _countTime holds the cooldown end, so the later branch finishes the
                // action. For example, a hit at time 10 with a 0.5 s cooldown finishes after 10.5.
                if (_damageToPlayer != 0)
                {
                    KillExtraObjects();

                    if (CheckPlayerNear())
                    {
                        Debug.Log("attack = " + _damageToPlayer);
                        _damage.Fire("Zombie", _damageToPlayer);
                        if (!_isAlreadyKickPlayer)
                        {
                            _isAlreadyKickPlayer = true;
                            _analytics.Event("fight.attack");
                        }
                        
                        
                        // The same damage also goes out with the zombie's position.
                        _damageWithPosition.Fire("Zombie", _damageToPlayer, transform.position);
                        _damageToPlayer = 0;
                        _countTime = _timeToNextPlayerAttack + Time.time;
                    }

                    else if (_isAttackPlayer)
                    {
                        Debug.Log("1");
                        _isAttack = false;
                        _countTime = 0;
                        _enemyActionDone.Fire(_uid, TypeEndAction.Done);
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

        /// <summary>
        /// Checks a 0.1-unit sphere. The zombie can move when nothing overlaps or every overlapping
        /// collider is on layer 10 or 18 or is named "Water".
        /// </summary>
        private bool IsCanMove()
        {
            var position = transform.position;
            var cols = Physics.OverlapSphere(position, 0.1f);
            if (cols.Length == 0)
            {
                Debug.Log("пусто");
                return true;
            }

            foreach (var col in cols)
            {
                if (col.gameObject.layer != 10 &&  col.gameObject.layer != 18 && col.gameObject.name != "Water")
                {
                    return false;
                }
            }
            
            return true;
        }
        
                
        /// <summary>
        /// Runs every frame while a hit is pending. Each layer-0 collider within 0.35 that has a
        /// ConstructionInstance is removed through the builder by its Uid and counted.
        /// </summary>
        private void KillExtraObjects()
        {
            var cols = Physics.OverlapSphere(transform.position, 0.35f);
            if (cols.Length > 0)
            {
                foreach (var col in cols)
                {
                    if (col.gameObject.layer == 0)
                    {
                        var instance = col.GetComponent<ConstructionInstance>();
                        if (instance != null)
                        {
                            _builder.RemoveObject(instance.Uid);
                            AddToAnalytics(instance.Element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An existing count is taken out and re-added one higher, so 2 becomes 3. A new element
        /// starts at 1.
        /// </summary>
        private void AddToAnalytics(string element)
        {
            if (_destroyedBuildings.ContainsKey(element))
            {
                var e = _destroyedBuildings.GetValueAndRemove(element);
                _destroyedBuildings.Add(element, ++e);
            }
            
            else
            {
                _destroyedBuildings.Add(element, 1);
            }
        }

        /// <summary>
        /// Caches the main camera's Animator and toggles its "Shaking" bool. If the camera has no
        /// Animator, nothing happens.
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
        }

        /// <summary>
        /// Ends the action _timeToAttackRaft seconds from now, checked in Update.
        /// </summary>
        public void StartTimerForNextAttack()
        {
            _timerForBeginAttack = Time.time + _timeToAttackRaft;
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
        }

        /// <summary>
        /// The range is inclusive: a distance of 1.5 against a range of 1.5 counts as near.
        /// </summary>
        private bool CheckPlayerNear()
        {
            var distance = (transform.position - _player.transform.position).magnitude;
            return distance <= _attackDistance;
        }

        private void PlaySound(AudioClip clip)
        {
            if (_isPause)
            {
                return;
            }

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
        /// Always reports the result "win", then sends the accumulated destroyed-building counts.
        /// </summary>
        public void Stop()
        {
            SetScreenAnim(false);
            _isAttack = false;
            _analytics.Event("fight.end", new Dictionary<string, object>()
            {
                { "result", "win" }
            });
            
            _analytics.Event("fight.damage", _destroyedBuildings);
        }
        
        public void Pause()
        {
            // Unity's null check skips the method for a destroyed component.
            if (this == null || gameObject == null)
            {
                return;
            }

            if (_isPause)
            {
                return;
            }

            // Pauses every DOTween tween that targets this transform, including the
            // pitch-levelling tween.
            transform.DOPause();
            _isPause = true;
            SetScreenAnim(false);
            if (_audio != null)
            {
                _audio.Pause();
            }
        }

        public void Resume()
        {
            if (!_isPause)
            {
                return;
            }

            transform.DOPlay();
            _isPause = false;
            
            if (_audio != null)
            {
                _audio.UnPause();
            }
            
            // Shake comes back only if the attack is still running.
            if (_isAttack)
            {
                SetScreenAnim(true);
            }
        }
    }
    

}
