/*
 * Shark attack behaviour with two modes chosen by the first MeleeAttack parameter: chewing a raft
 * barricade, and biting the player. Raft mode records a start time; Update then shakes the camera,
 * vibrates and plays a looped sound until the destroy timer runs out, then plays the destroy sound
 * and fires EnemyActionDone. Player mode deals its damage once on the next frame and fires
 * EnemyActionDone after the attack cooldown. Pause freezes tweens, animator and audio and records
 * the pause time, and Resume shifts the pending timestamps by the paused duration so timers keep
 * their remaining time.
 */
using System;
using System.Linq;
using Construct.Model;
using DG.Tweening;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Quests;
using Setting.Models;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.EnemyShark
{
    public class SharkAttack : MonoBehaviour,
        Ai.Enemy.Interfaces.IEnemyAttack,
        IEnemyAct
    {
#pragma warning disable 169
#pragma warning disable 649

        [SerializeField] private LayerMask _layerForAttack;
        [SerializeField] private LayerMask _layerBarricade;

        [Header("Отсчеты времени")]
        [SerializeField] private float _timeForAttack;

        [Header("Звуки")]
        [SerializeField] private AudioClip _hrumHrumRaft;
        [SerializeField] private AudioClip _destroyRaft;
        [SerializeField] private AudioClip _attackPlayer;
        
#pragma warning restore 169
#pragma warning restore 649

        [Inject] private GameSettings _settings;
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;
        [Inject] private MovementController _player;

        private Animator _animator;

        private Animator _cameraAnimator;
        private AudioSource _audioSource;
        /// <summary>
        /// Seconds a raft attack lasts, copied from _timeForAttack on each normal attack.
        /// </summary>
        private float _destroyTimer;
        /// <summary>
        /// Time.time when the current raft attack began; 0 means none is pending, so every path
        /// that ends a raft attack resets it to 0.
        /// </summary>
        private float _startDestroy;
        /// <summary>
        /// Next Time.time at which vibration and camera shake are refreshed, every 4 seconds.
        /// </summary>
        private float _vibrateTime;
        /// <summary>
        /// Set by StartTimerForNextAttack to one second ahead; 0 means no timer is running.
        /// </summary>
        private float _timerForNextAttack = 0;
        private bool _isPause;
        private float _pauseTime;
        private bool _isPlayerAttack;
        /// <summary>
        /// Time.time after which a player attack counts as finished.
        /// </summary>
        private float _timeToNextPlayerAttack;
        /// <summary>
        /// Damage still to deal in player mode; Update zeroes it after the single hit.
        /// </summary>
        private int _damageToPlayer;
        private string _uid;

        public void MeleeAttack(params string[] parameters)
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }

            // parameters[0] must exist; "normal" and "player" set up a mode, and any other value
            // leaves the previous state untouched.
            CheckParameters(parameters);
            GetAnimator().SetBool("Attack", true);
            // Screen shake and the looping chew sound are used only for raft attacks.
            if (!_isPlayerAttack)
            {
                SetScreenAnim(true);
                EnableSound(true);

            }

            // With a barricade within 1.5 units the raft attack ends at once: the timer is cleared
            // and RaftDestroy fires the done signal without waiting.
            if (!_isPlayerAttack && Physics.CheckSphere(transform.position, 1.5f, _layerBarricade))
            {
                _startDestroy = 0;
                RaftDestroy();
            }
        }

        private Animator GetAnimator()
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        /// <summary>
        /// Cancels both modes and stops the shake and the looped sound; no EnemyActionDone is fired
        /// here.
        /// </summary>
        public void Stop()
        {
            _startDestroy = 0;
            _isPlayerAttack = false;
            SetScreenAnim(false);
            EnableSound(false);
        }

        public void Pause()
        {
            // Destroyed Unity objects compare equal to null, so this returns early when Pause
            // arrives after the shark is gone.
            if (this == null ||
                gameObject == null ||
                gameObject.transform == null)
            {
                return;
            }

            // Repeated Pause calls are ignored, so _pauseTime keeps the moment of the first pause.
            if (_isPause)
                return;

          
            
            transform.DOPause();
            _isPause = true;
            if (_audioSource != null)
            {
                _audioSource.Pause();
            }

            SetScreenAnim(false);
            GetAnimator().speed = 0;
            _pauseTime = Time.time;

            // A raft attack pending while the player is on the island is finished immediately
            // instead of being frozen.
            if (_startDestroy > 0 && _player.IsOnIsland())
            {
                _startDestroy = 0;
                RaftDestroy();
            }
        }

        public void Resume()
        {
            if (!_isPause)
            {
                return;
            }

            if (this == null ||
                gameObject == null ||
                gameObject.transform == null ||
                GetAnimator() == null)
            {
                return;
            }
            
            transform.DOTogglePause();
            GetAnimator().speed = 1;
            _isPause = false;
            if (_audioSource != null)
            {
                _audioSource.UnPause();
            }

            // Shifting by the paused duration keeps the remaining time: with _startDestroy 10,
            // paused at 12 and resumed at 15 it becomes 13, so with a 5 second timer the attack
            // ends at 18, still 3 seconds after resuming.
            if (_startDestroy > 0)
            {
                _startDestroy = _startDestroy + Time.time - _pauseTime;
                SetScreenAnim(true);
            }

            if (_isPlayerAttack)
            {
                _timeToNextPlayerAttack = _timeToNextPlayerAttack + Time.time - _pauseTime;
            }
        }

        private void CheckParameters(string[] parameters)
        {
            var type = parameters[0];

            switch (type)
            {
                case "normal":
                {
                    _destroyTimer = _timeForAttack;
                    _isPlayerAttack = false;
                    _startDestroy = Time.time;
                    break;
                }
                case "player":
                {
                    _isPlayerAttack = true;
                    // Player mode expects parameters[1] as integer damage and parameters[2] as
                    // attacks per second; the wait is its reciprocal, so 2 gives 0.5 seconds.
                    // int.Parse and float.Parse throw on text that is not a number.
                    _damageToPlayer = int.Parse(parameters[1]);
                    var attackCd = float.Parse(parameters[2]);
                    _timeToNextPlayerAttack = 1 / attackCd + Time.time;
                    break;
                }
            }
        }

        public void StartTimerForNextAttack()
        {
            _timerForNextAttack = Time.time + 1;
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
        }


        private void SetScreenAnim(bool cond)
        {
            if (_cameraAnimator == null)
            {
                var cam = Camera.main;
                if (cam == null)
                {
                    return;
                }

                _cameraAnimator = cam.GetComponent<Animator>();
            }

            if (_cameraAnimator == null)
            {
                return;
            }

            _cameraAnimator.SetBool("Shaking", cond);
        }

        private void Update()
        {
            if (_isPause)
            {
                return;
            }

            // Raft mode: once start plus timer has passed, the attack finishes; until then shake
            // and vibration are refreshed every 4 seconds, and they apply only while the player is
            // off the island.
            if (_startDestroy > 0)
            {
                var destroyTimeout = _startDestroy + _destroyTimer - Time.time;
                if (destroyTimeout < 0)
                {
                    _startDestroy = 0; 
                    RaftDestroy();
                }
                else
                {
                    if (_vibrateTime < Time.time)
                    {
                        if (_settings != null && !_player.IsOnIsland())
                        {
                            _settings.HandleVibration();
                        }

                        SetScreenAnim(!_player.IsOnIsland());
                        _vibrateTime = Time.time + 4;
                    }
                }
            }

            // Player mode spans at least two frames: the first deals the damage through both
            // signals and zeroes it, and later frames wait for the cooldown before firing the done
            // signal.
            if (_isPlayerAttack)
            {
                if (_damageToPlayer != 0)
                {
                    // Сделать урон
                     _audioSource.PlayOneShot(_attackPlayer);
                    _damage.Fire("Shark", _damageToPlayer);
                     _damageWithPosition.Fire("Shark",_damageToPlayer, transform.position);
                    _damageToPlayer = 0;
                }
                else
                {
                    if (Time.time > _timeToNextPlayerAttack)
                    {
                        _isPlayerAttack = false;
                        _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                    }
                }
            }

            // After StartTimerForNextAttack the done signal fires once a second has passed, but
            // only with no player attack running and the player off the island; otherwise it keeps
            // waiting.
            if (_timerForNextAttack !=0 && _timerForNextAttack < Time.time && !_isPlayerAttack && !_player.IsOnIsland())
            {
                _timerForNextAttack = 0;
                _enemyActionDone.Fire(_uid, TypeEndAction.Done);
            }
        }

        private bool TutorDone()
        {
            return EventQuestStarter.TutorialDone;
        }

        /// <summary>
        /// Callers clear _startDestroy before calling, so Update does not fire the done signal a
        /// second time.
        /// </summary>
        private void RaftDestroy()
        {
            _audioSource.PlayOneShot(_destroyRaft);
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        public ConstructionInstance GetNearObject()
        {
            // Collects colliders within 1.8 units on _layerForAttack and keeps only those whose
            // transform sits at exactly y == 0. It returns the ConstructionInstance of the nearest
            // one, or logs and returns null when none qualify.
            var hits2 = Physics.OverlapSphere(transform.position, 1.8f, _layerForAttack);
            if (hits2.Length > 0)
            {
                var result = hits2.ToList().FindAll(f => f.transform.position.y == 0);
                var ordered = result
                    .OrderBy(f => Vector3.Distance(f.transform.position, transform.position));
                var selected = ordered.FirstOrDefault();
                if (selected != null)
                {
                    return selected.GetComponent<ConstructionInstance>();
                }
            }

            Debug.Log("[SharkAttack] Error find object for destroy");
            return null;
        }
        
        private void EnableSound(bool enable)
        {
            if (_audioSource == null)
            { 
                _audioSource = GetComponent<AudioSource>();
            }
            if(_audioSource == null)
            {
                return;
            }

            // The raft chew clip loops until disabled; disabling also stops whatever clip the
            // source is playing.
            if (enable)
            {
                _audioSource.clip = _hrumHrumRaft;
                _audioSource.loop = true;
                _audioSource.Play();
            }
            else
            {
                _audioSource.loop = false;
                _audioSource.Stop();
            }
       
        }
    }
}
