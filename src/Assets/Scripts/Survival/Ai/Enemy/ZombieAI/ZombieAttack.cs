/*
 * Melee attack component for the tutorial zombie. MeleeAttack takes range, damage and attack rate
 * as strings, starts the camera shake and arms Update, which deals the damage once while the
 * player is in range and then waits one attack interval. When the interval passes or the player
 * leaves range, EndAttack turns the zombie toward the player and then fires EnemyActionDone Done
 * with this enemy's uid, which the manager's step table uses to start the next attack. Pause and
 * Resume freeze and restore tweens, shake and audio, and Stop ends attacking and reports a win.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Setting.Models;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    public class ZombieAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        [Inject] private Movement _player;
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private AnalyticsManager _analytics;
        [Inject] private GameSettings _settings;
       

        [SerializeField] private AudioClip _attackSound;
        private AudioSource _audio;
        
        /// <summary>
        /// Filled by CheckParameters from the strings passed to MeleeAttack.
        /// </summary>
        private float _attackDistance;
        private bool _isAttack;
        /// <summary>
        /// Damage still to deal in the current attack; it is zeroed after the hit, so each
        /// MeleeAttack call hits at most once.
        /// </summary>
        private int _damageToPlayer;
        private float _timeToNextPlayerAttack;
        /// <summary>
        /// Time.time deadline after the hit; 0 means no deadline is running.
        /// </summary>
        private float _countTime;
        private bool _isPause;
        private string _uid;
        private bool _isAlreadyKickPlayer = false;
        /// <summary>
        /// Earliest Time.time of the next vibration.
        /// </summary>
        private float _vibrateTime= 0;

        private Animator _cameraAnimator;
        
        
        public void MeleeAttack(params string[] parameters)
        {
            CheckParameters(parameters);
            _isAttack = true;
            SetScreenAnim(true);
        }

        private void CheckParameters(string[] parameters)
        {
            // A null array keeps the previous attack values.
            if (parameters == null) return;
            _attackDistance = float.Parse(parameters[0]);
            _damageToPlayer = int.Parse(parameters[1]);
            // Parameter 2 is attacks per second, turned into seconds between attacks; a rate of
            // 0.5 gives a 2 second interval.
            _timeToNextPlayerAttack = 1 / float.Parse(parameters[2]);
            _countTime = 0;
        }

        private void Update()
        {
            if(_isPause) return;
            if (_isAttack)
            {
                // Leaving range ends the attack, even before the hit has landed.
                if (!CheckPlayerNear())
                {
                    EndAttack();
                    return;
                }

                if (_damageToPlayer != 0)
                {
                    _damage.Fire("Zombie", _damageToPlayer);
                    _damageWithPosition.Fire("Zombie", _damageToPlayer, transform.position);
                    _damageToPlayer = 0;
                    // After the hit the attack lasts one more interval; with 2 seconds and a hit
                    // at time 10, it ends once time passes 12.
                    _countTime = _timeToNextPlayerAttack + Time.time;
                    if(!_isAlreadyKickPlayer){
                        _isAlreadyKickPlayer = true;
                        // Only the first hit of this component is reported.
                        _analytics.Event("fight.attack");
                    }
                }
                else
                {
                    if (_countTime != 0)
                    {
                        if (Time.time > _countTime)
                        {
                            EndAttack();
                        }
                    }
                }
            }
        }

        private void EndAttack()
        {
            _isAttack = false;
            Debug.Log("end attack");
            // Turns horizontally toward the player over 2 seconds, keeping the zombie's own
            // height; the Done signal is sent only once this tween completes.
            transform.DOLookAt(new Vector3(_player.transform.position.x, transform.position.y, _player.transform.position.z), 2)
                .OnComplete(ExitAttack);
        }

        private void ExitAttack()
        {
            // Clears the deadline so that Update does not end the next attack early.
            _countTime = 0;
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
            
        }
        
        
        private bool CheckPlayerNear()
        {
            var dist = (transform.position - _player.Position).magnitude;
            // Distance is measured in 3D, so a height difference also counts against the range.
            return dist <= _attackDistance;
        }
        
        private void PlaySound(AudioClip clip)
        {
            if(_isPause) return;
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

        public void StartTimerForNextAttack()
        {
        }
        
        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
        }

        public void Listen()
        {
           
        }

        public void Unlisten()
        {
            
        }
        
        private void SetScreenAnim(bool cond)
        {
            if (_cameraAnimator == null)
            {
                   // Looks up the main camera's Animator once and caches it.
                   _cameraAnimator = Camera.main.GetComponent<Animator>();   
            }
            _cameraAnimator.SetBool("Shaking", cond);
        }
        
        private void Vibration()
        {
            // Limited to at most one vibration every 4 seconds.
            if (_vibrateTime < Time.time)
            {
                 if (_settings!=null)
                 {
                    _settings.HandleVibration();
                 }

                Debug.Log("Zombie Vibration");
                 _vibrateTime = Time.time + 4;
            }
        }

        public void Stop()
        {
            // Ends the current attack and logs a won fight; tweens already started are not
            // touched.
            SetScreenAnim(false);
            _isAttack = false;
            _analytics.Event("fight.end", new Dictionary<string, object>(){{"result", "win"}});
        }

        public void Pause()
        {
            if (_isPause) return;
            SetScreenAnim(false);
            // Pauses the tweens on this transform, including the turn started by EndAttack, so its
            // Done signal waits until Resume.
            transform.DOPause();
            _isPause = true;
            // Audio is paused only if a sound has already cached the AudioSource.
            if (_audio != null) _audio.Pause();
        }

        public void Resume()
        {
            if (!_isPause) return;
            // The shake comes back only if an attack is still running.
            if (_isAttack) SetScreenAnim(true);
            transform.DOPlay();
            _isPause = false;
            if (_audio != null) _audio.UnPause();
        }
        
        public void Shot()
        {
            PlaySound(_attackSound);    
        }
    }
}
