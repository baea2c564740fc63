/*
 * Polls the player's position every _timeInterval seconds and tells its ILocatorController whether
 * the player is inside the search ring and where to go. Pause cancels or restarts the polling
 * through the same methods Unity calls on disable and enable. InitializeLocator sets the start
 * radius; until it is called, the squared start radius is zero and Locate never reports a target.
 */
using System;
using Survival.Ai.Components.Interfaces;
using UnityEngine;

namespace Survival.Ai.Components.Behaviour
{
    public class PlayerLocator : MonoBehaviour, ILocator, IPause
    {
        [SerializeField]
        private float _timeInterval = 0.5f;
        [SerializeField]
        private float _stopRadius = 0.5f;
        [SerializeField]
        private float _startRadius = 10f;

        private float _sqrStartRadius;
        private float _sqrStopRadius;
        private ILocatorController _locatorController;
        private Transform _player;            

        public bool Pause {
            set {
                if (value)
                {
                    OnDisable();
                    return;
                }
                // Restarts polling with no initial delay.
                OnEnable();
            }
        }

        public void InitializeLocator(ILocatorController locatorController, float radius)
        {
            _locatorController = locatorController;
            _startRadius = radius;
            // Squared once here so Locate can compare squared distances without a square root.
            _sqrStartRadius = _startRadius * _startRadius;
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrStopRadius = _stopRadius * _stopRadius;
        }

        private void OnEnable()
        {
            try {
                InvokeRepeating(nameof(Locate), 0f, _timeInterval);
            } catch (Exception e) {
                Debug.LogError(e.Message);
            }
        }

        private void OnDisable()
        {
            try {
                CancelInvoke();
            } catch (Exception e) {
                Debug.LogError(e.Message);
            }
        }

        private void Locate()
        {
            if (_player == null)
            {
                return;
            }
            var playerPosition = _player.position;
            var offset = playerPosition - transform.position;
            var sqrMagnitude = offset.sqrMagnitude;
            // Example: start radius 10 and stop radius 0.5 give 100 and 0.25, so a player 5 away
            // (squared 25) is located.
            var locate = _sqrStartRadius > sqrMagnitude && _sqrStopRadius < sqrMagnitude;
            if (locate)
            {
                // Set before the flag so the controller already has the fresh target when Locate
                // turns true.
                var pointNearPlayer = playerPosition - offset / sqrMagnitude * _sqrStopRadius;
                _locatorController.LocateTarget = pointNearPlayer;
            }                        
            // Sent on every tick, so leaving the ring clears it.
            _locatorController.Locate = locate;
        }            
    }
}
