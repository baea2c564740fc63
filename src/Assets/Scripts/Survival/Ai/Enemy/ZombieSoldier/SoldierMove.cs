/*
 * Moves a soldier zombie toward the player. Idle sets the speed, attack distance and water flag
 * from strings and stops chasing. MoveTo turns chasing on and stores a callback to run once the
 * zombie is within attack distance. Each frame, Update first checks the water stop, then refreshes
 * player visibility from the ZombieVision triggers, which also overwrites _movePlayer. It then
 * steps toward the player through the CharacterController and checks the attack distance. Water
 * triggers keep _inWater current. The protected fields are shared with subclasses that add their
 * own movement.
 */
using System;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class SoldierMove : UniversalMove
    {
        [SerializeField] private ZombieVision[] _visions;

        private CharacterController _character;
        private const float GRAVITY = 9.8f;
        private Vector3 _moveDirection = Vector3.zero;
        private float _speed = 2f;
        private float _attackDistance;
        protected float _acceleration;
        protected bool _movePlayer;
        private Action _startAttack;
        protected bool _isNowAttack;
        protected bool _inWater;
        protected  bool _playerInWater;

        /// <summary>
        /// parameters[0] is the speed, [1] the attack distance, and [2] a bool string such as
        /// "True" saying whether the zombie must stop when the player is in water.
        /// </summary>
        public override void Idle(string[] parameters)
        {
            if (_isStop)
                return;

            Start();
            _speed = float.Parse(parameters[0]);
            _attackDistance = float.Parse(parameters[1]);
            _playerInWater = bool.Parse(parameters[2]);
            _movePlayer = false;
            _isNowAttack = false;
        }

        public override void MoveTo(float acceleration, Action startAttack = null)
        {
            if (_isStop)
                return;
            
            _movePlayer = true;
            _startAttack = startAttack;
            _acceleration = acceleration;
            _isNowAttack = false;
        }

        /// <summary>
        /// After an attack starts, _isNowAttack freezes this loop until Idle or MoveTo clears it.
        /// </summary>
        protected virtual void Update()
        {
            if (_isPause || _isNowAttack || _isStop)
                return;

            if (CheckInWaterStop())
                return;
            
            CheckPlayerDisappeared();

            if (_movePlayer)
            {
                MoveTo(_moveDirection);
                CheckPlayerNearForAttack();
            }
        }

        /// <summary>
        /// Blocks movement while both the zombie is in water and _playerInWater is set. The
        /// animation is ended only on the first such frame where the zombie was chasing.
        /// </summary>
        protected bool CheckInWaterStop()
        {
            if (_inWater && _playerInWater)
            {
                if (_movePlayer)
                {
                    _movePlayer = false;
                    EndAnimation();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses a strict less-than, and setting _isNowAttack stops Update, so the callback runs
        /// once per approach.
        /// </summary>
        private void CheckPlayerNearForAttack()
        {
            var distance = (_moveDirection - transform.position).magnitude;
            if (distance < _attackDistance)
            {
                _isNowAttack = true;
                _startAttack?.Invoke();
            }
        }

        /// <summary>
        /// Ends the current animation whenever visibility flips either way. Because _movePlayer
        /// then follows visibility, a zombie that sees the player starts chasing even without a
        /// MoveTo call.
        /// </summary>
        private void CheckPlayerDisappeared()
        {
            bool playerFound = CheckForPlayer(out _moveDirection);
            if (!_movePlayer && playerFound)
            {
                EndAnimation();
                Debug.Log("стоим. появился игрок");
            }
            
            if (_movePlayer && !playerFound)
            {
                EndAnimation();
                Debug.Log("движемся. пропал игрок");
            }
            
            _movePlayer = playerFound;
        }

        /// <summary>
        /// A fixed downward GRAVITY is added before normalising, so the pull is part of the unit
        /// vector. Example: with the target 3 ahead on flat ground, (0,-9.8,3) normalises to about
        /// (0,-0.956,0.293). At speed 2 that gives about 0.59 per second forward, times the
        /// acceleration.
        /// </summary>
        protected void MoveTo(Vector3 moveDirection)
        {
            var direction = moveDirection - transform.position;
            direction = (direction + Vector3.down * GRAVITY).normalized * _speed;
            transform.LookAt(new Vector3(moveDirection.x, transform.position.y, moveDirection.z));

            // An acceleration of 0 is stored as 1, so movement never stalls at zero.
            if (_acceleration == 0)
                _acceleration = 1f;
            
            _character.Move(direction * Time.deltaTime * _acceleration );
        }

        private bool CheckForPlayer(out Vector3 position)
        {
            for (int i = 0; i < _visions.Length; i++)
            {
                if (_visions[i].PlayerPos.IsPlayerFound)
                {
                    position = _visions[i].PlayerPos.Coords;
                    return true;
                }
            }

            position = Vector3.negativeInfinity;
            return false;
        }
        
        /// <summary>
        /// Caches the CharacterController lazily. Both Idle and Unity's own Start call this before
        /// MoveTo(Vector3) uses it.
        /// </summary>
        private void Start()
        {
            if (_character == null)
            {
                _character = GetComponent<CharacterController>();
            }
        }

        /// <summary>
        /// Only colliders tagged "Water" toggle _inWater, on enter and on exit.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Water")
                _inWater = true;
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == "Water")
                _inWater = false;
        }
    }
}
