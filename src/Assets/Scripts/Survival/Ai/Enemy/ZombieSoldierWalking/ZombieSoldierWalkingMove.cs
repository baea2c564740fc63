/*
 * Extends SoldierMove with a walk to a drop container and back. MoveToNearObject picks a random
 * DropContainer-layer collider within 25 units, records the start point and sets a 20-second
 * real-time limit. Update runs the base chase logic first, then walks only when the zombie is
 * neither chasing nor attacking. It goes to the target, then returns to the start, and calls
 * endMove on return or on timeout. Seeing the player cancels the walk. Every path returns null.
 */
using System;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking
{
    public class ZombieSoldierWalkingMove : SoldierMove
    {
        private bool _isWalking;
        private Vector3 _walkingDestination;
        private Vector3 _walkingStart;
        private Action _endWalking;
        private float _walkingTime;

        public override GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            // Refuses to start while chasing, while already walking or while in water.
            if (_movePlayer || _isWalking || _inWater)
                return null;

            var colliders = Physics.OverlapSphere(transform.position, 25f, LayerMask.GetMask("DropContainer"));

            if (colliders == null || colliders.Length == 0)
                return null;

            // Random.Range with int bounds excludes the upper bound, so every collider index can
            // be picked.
            int rand = UnityEngine.Random.Range(0, colliders.Length);
            _walkingDestination = colliders[rand].transform.position;
            _walkingStart = transform.position;
            _endWalking = endMove;
            // The limit uses real time, which time scale does not affect, so paused time counts
            // toward the 20 seconds.
            _walkingTime = Time.realtimeSinceStartup + 20f;
            _acceleration = acceleration;
            _isWalking = true;
            return null;
        }

        protected override void Update()
        {
            // Starting an attack cancels any walk.
            if (_isNowAttack)
                _isWalking = false;
                
            base.Update();
            
            // Repeats the base guards because base.Update returns without telling this method that
            // it stopped.
            if (_isPause || _isNowAttack || _isStop || (_inWater && _playerInWater))
                return;
            
            // base.Update sets _movePlayer whenever the player is visible, so a sighting ends the
            // walk.
            if (_movePlayer)
            {
                _isWalking = false;
                return;
            }

            if (!_isWalking)
                return;

            MoveTo(_walkingDestination);

            // endMove is invoked without a null check, so MoveToNearObject needs a non-null
            // callback.
            if (Time.realtimeSinceStartup > _walkingTime)
            {
                _isWalking = false;
                _endWalking();
                return;
            }
            
            var distance = (transform.position - _walkingDestination).magnitude;
            // Coming within 1.75 counts as arriving, and drifting past 100 also turns the zombie
            // back. The first arrival switches the destination to the start point; the second
            // arrival ends the walk.
            if ( distance < 1.75f || distance > 100f)
            {
                if (_walkingDestination == _walkingStart)
                {
                    _isWalking = false;
                    _endWalking();
                }
                else
                {
                    _walkingDestination = _walkingStart;
                }
            }
        }
    }
}
