/*
 * Walks the player to a target by writing the same virtual joystick axes that MovementController
 * reads each tick. An AutoMove signal stores the target, stop distance and callback and turns the
 * player toward the target; each tick then steers until the flat distance is in range, zeroes the
 * axes and runs the callback.
 */
using System;
using Acme.Joys;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class AutoMoveController : ITickable
    {
        private readonly Movement _movement;
        private readonly JoysPlayer _joys;
        private readonly PlayerLookAt _playerLookAt;

        private Transform _target;
        private float _distance;
        private Action _onEnd;

        public AutoMoveController(Movement movement, JoysPlayerSettings joys, PlayerLookAt playerLookAt, AutoMove autoMove)
        {
            _movement = movement;
            _joys = joys.Joys;
            _playerLookAt = playerLookAt;
            autoMove.Listen(OnAutoMove);
        }

        private void OnAutoMove(Transform target, float distance, float turnTime, Action onEnd)
        {
            _target = target;
            _distance = distance;
            _onEnd = onEnd;
            _playerLookAt.Fire(target.position, turnTime);
        }

        public void Tick()
        {
            if (_onEnd == null)
            {
                return;
            }

            // A destroyed target also counts as null under Unity's equality, and ends the move
            // without running the callback.
            if (_target == null)
            {
                Stop();
                return;
            }

            Vector3 offset = _target.position - _movement.Position;
            // Height is dropped, so arrival and steering use horizontal distance only.
            offset.y = 0f;
            if (offset.magnitude <= _distance)
            {
                // The callback is copied and run after Stop, so a new auto-move it starts is not
                // wiped by Stop clearing _onEnd.
                Action onEnd = _onEnd;
                Stop();
                onEnd();
                return;
            }

            // Turns the world direction into the player's local frame: a target dead ahead gives
            // Straight 1 and Sideways 0.
            Vector3 direction = Quaternion.Inverse(_movement.transform.rotation) * offset.normalized;
            _joys.Sideways.Set(direction.x);
            _joys.Straight.Set(direction.z);
        }

        private void Stop()
        {
            _onEnd = null;
            _joys.Sideways.Set(0f);
            _joys.Straight.Set(0f);
        }
    }
}
