/*
 * Tells a mover whether it may keep moving while the player is in the water. From construction on
 * it listens to the Swimming signal, and it refuses only when the player is swimming and the
 * object is below height zero.
 */
using Survival.Ai.Components.Interfaces;
using Survival.Signals;
using UnityEngine;

namespace Survival.Ai.Components.Checkers
{
    public class WaterAvoidance : ICheck
    {
        private Swimming _swimming;
        private GameObject _gameObject;
        private bool _playerSwiming;

        public WaterAvoidance(GameObject gameObject, Swimming swimming)
        {
            _gameObject = gameObject;
            _swimming = swimming;
            _swimming.Listen(SetPlayerSwiming);
        }

        private void SetPlayerSwiming(bool swiming)
        {
            _playerSwiming = swiming;
        }

        public bool Check()
        {
            if (_gameObject == null)
            {
                Debug.LogErrorFormat("[{0}] _gameObject == null !", GetType());
                // A missing object logs an error and allows movement.
                return true;
            }
            return _playerSwiming == false || _gameObject.transform.position.y >= 0f;
        }

        ~WaterAvoidance()
        {
            // Removes the handler only if the signal reports having one.
            if (_swimming.HasHandler)
            {
                _swimming.Unlisten(SetPlayerSwiming);
            }
        }
    }
}
