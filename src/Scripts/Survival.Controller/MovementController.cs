/*
 * Turns virtual joystick input into motion of the Movement each frame: look axes rotate it, move
 * axes set horizontal speed, and jump and gravity drive a vertical speed that carries across
 * ticks. AutoMoveController writes the same move axes, and GameSettings sets the sensitivity that
 * scales the look rate.
 */
using System;
using Acme.Joys;
using Survival.Activities;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class MovementController : ITickable
    {
        [Serializable]
        public class Settings
        {
            public float Speed = 4f;
            public float Jump = 5f;
            public float Gravity = 9.8f;
            public float Look = 2f;
            public float PitchClamp = 80f;
        }

        private readonly Settings _settings;
        private readonly Movement _movement;
        private readonly JoysPlayer _joys;
        private readonly PlayerLookAt _playerLookAt;

        /// <summary>
        /// Only y carries over from one tick to the next; x and z are rewritten from input every
        /// tick.
        /// </summary>
        private Vector3 _velocity;
        private bool _stopped;
        private bool _onIsland;

        public MovementController(MovementControllerSettings settings, Movement movement, JoysPlayerSettings joys,
            PlayerLookAt playerLookAt, PlayerOnIsland playerOnIsland)
        {
            _settings = settings.Settings;
            _movement = movement;
            _joys = joys.Joys;
            _playerLookAt = playerLookAt;
            playerOnIsland.Listen(OnPlayerOnIsland);
        }

        /// <summary>
        /// The island index is not kept, only whether the player is on an island.
        /// </summary>
        private void OnPlayerOnIsland(bool onIsland, Index island)
        {
            _onIsland = onIsland;
        }

        public bool IsOnIsland()
        {
            return _onIsland;
        }

        public Vector3 GetPosition()
        {
            return _movement.Position;
        }

        public void SetPosition(Vector3 position)
        {
            // Zeroing first keeps a fall speed from carrying over to the new place.
            _velocity = Vector3.zero;
            _movement.SetPosition(position);
        }

        public void SetPositionAndLookAt(Vector3 position, Vector3 lookAt, float time)
        {
            SetPosition(position);
            _playerLookAt.Fire(lookAt, time);
        }

        public void StopMoving(bool stop = true)
        {
            _stopped = stop;
            _velocity = Vector3.zero;
        }

        public void Tick()
        {
            if (_stopped)
            {
                return;
            }

            // Example: Look 2 with sensitivity 1.5 gives 3, then scaled by each look axis value.
            float look = _settings.Look * _joys.Sensitivity;
            _movement.Yaw(_joys.Yaw.Value * look, 360f);
            _movement.Pitch(_joys.Pitch.Value * look, _settings.PitchClamp);

            _velocity.x = _joys.Sideways.Value * _settings.Speed;
            _velocity.z = _joys.Straight.Value * _settings.Speed;
            if (_movement.Grounded)
            {
                // Jump is read only while grounded, so a press in mid-air does nothing.
                _velocity.y = _joys.Jump.JustPressed ? _settings.Jump : 0f;
            }

            // Gravity is taken every tick, grounded ones too: at 60 fps a jump starts at 5 -
            // 9.8/60 ≈ 4.84, and a grounded tick without a jump leaves about -0.16.
            _velocity.y -= _settings.Gravity * Time.deltaTime;
            if (!_movement.Grounded && _movement.IsSwimming())
            {
                _velocity.y = Mathf.Max(_velocity.y, 0f); // he swims at the water's level
            }

            // Passed by ref, so Move can alter the velocity the next tick starts from.
            _movement.Move(ref _velocity);
        }
    }
}
