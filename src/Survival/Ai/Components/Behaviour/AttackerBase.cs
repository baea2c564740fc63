/*
 * Runs a periodic range check against the object named "Player" and drives a delayed attack cycle
 * from it. OnEnable schedules CanAttack to run every _timeCheck seconds after an initial _reaction
 * delay. Each tick counts down the cooldown and sets Attacking from a squared-distance test.
 * Setting Attacking to true turns the enemy, starts the attack animation and starts a coroutine.
 * After _attackDelay, that coroutine calls the DoAttack hook only if the target is still in range,
 * the owner is alive and nothing is paused.
 */
using System;
using System.Collections;
using Survival.Ai.Components.Interfaces;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components.Behaviour
{
    public class AttackerBase : MonoBehaviour, IPause
    {
        [SerializeField]
        private float _timeForAttack = 1.0f;
        [SerializeField]
        private float _timeCheck = 0.05f;
        [SerializeField]
        private float _attackDelay = 0.3f;
        [SerializeField]
        private float _range = 2;

        [SerializeField]
        private AudioClip _sound;

        /// <summary>
        /// Squared attack range, recomputed in Start and OnEnable so that a range given to
        /// Initialize takes effect once either of them runs after it.
        /// </summary>
        private float _sqrDistance;
        private float _reaction;
        private IAlive _alive;

        protected Transform _player;
        protected System.Random _random;
        

        public bool Pause {
            // Only subclasses read the pause flag, but anyone may set it.
            protected get;
            set;
        }

        /// <summary>
        /// Remaining cooldown, counted in CanAttack ticks rather than seconds.
        /// </summary>
        private float _coolDown;
        private bool _inAttack;
        private bool _attacking;
        private IAttackAnimation _animation;
        private AudioSource _audioSource;

        private bool Attacking
        {
            get { return _attacking; }
            set {
                _attacking = value;
                if (!_attacking)
                {
                    return;
                }

                if (_inAttack || _coolDown > 0)
                {
                    return;
                }

                // Example: attack speed 1 gives _timeForAttack 1. With a delay of 0.3 and a tick
                // of 0.05 this is 14 ticks, about 0.7 s, so the delay plus the cooldown spans one
                // attack period.
                _coolDown = (_timeForAttack - _attackDelay) / _timeCheck;
                _inAttack = true;
                // Turns only around the vertical axis by keeping its own height in the look
                // target.
                transform.LookAt(new Vector3(_player.transform.position.x, transform.position.y, _player.transform.position.z));
                _animation.Attack();
                StartCoroutine(StartAttack());
            }
        }

        public void Initialize(IAlive alive, IAttackAnimation animation, float range, float speed, float reaction)
        {
            _random = new System.Random(Mathf.RoundToInt(Time.realtimeSinceStartup * 16387f));
            _reaction = reaction;
            _alive = alive;
            _animation = animation;
            // The attack period in seconds is the inverse of the speed, so speed 2 gives 0.5 s.
            _timeForAttack = 1f/speed;
            _range = range;
            
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrDistance = _range * _range;
        }
        
        public void SetEnable(bool enable)
        {
            enabled = enable;
        }

        private void OnEnable()
        {
            _sqrDistance = _range * _range;
            // Ticks start after _reaction seconds and repeat every _timeCheck seconds until
            // OnDisable cancels them.
            InvokeRepeating(nameof(CanAttack), _reaction, _timeCheck);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void CanAttack()
        {
            // Ticks that run before Initialize do nothing.
            if (_alive == null)
            {
                return;
            }

            if (Pause || !_alive.Alive)
            {                
                return;
            }

            if (_coolDown > 0f)
            {
                _coolDown--;
            }
            
            if (_player != null)
            {
                var offset = _player.position - transform.position;
                var sqrMagnitude = offset.sqrMagnitude;
                // Compares squares to avoid a square root. With range 2, a player 1.9 away gives
                // 3.61 < 4, so the enemy attacks.
                var attack = _sqrDistance > sqrMagnitude;                
                Attacking = attack;
                return;
            }

            Attacking = false;
        }

        private IEnumerator StartAttack()
        {
            yield return new WaitForSeconds(_attackDelay);
            _inAttack = false;
            // Attacking holds the result of the latest tick, so a player who left range during the
            // delay is not hit.
            if (!Attacking || !_alive.Alive || Pause)
            {
                yield break;
            }
            
            _audioSource.PlayOneShot(_sound);
            DoAttack();
        }

        protected virtual void DoAttack(){ }
    }
}
