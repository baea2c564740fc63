/*
 * Chases the object named "Player" by setting a target point on its INavigatorController every
 * _timeInterval seconds, starting after the _reaction delay. While the player is within the stop
 * distance, no new point is sent and the last one stands.
 */
using UnityEngine;
using Survival.Ai.Components.Interfaces;

namespace Survival.Ai.Components.Behaviour
{
    public class Persecutor : MonoBehaviour
    {
        [SerializeField]
        private float _timeInterval = 0.5f;
        [SerializeField]
        private float _stopDistance = 0.5f;

        private float _sqrStopDistance;
        private float _reaction;
        private Transform _player;
        
        private INavigatorController _controller;

        public void Initialize(INavigatorController controller, float reaction)
        {
            _controller = controller;
            _reaction = reaction;
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrStopDistance = _stopDistance * _stopDistance;
        }

        private void OnEnable()
        {
            InvokeRepeating(nameof(Run), _reaction, _timeInterval);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void Run()
        {
            if (_player != null)
            {
                var playerPosition = _player.position;
                var offset = playerPosition - transform.position;
                var sqrMagnitude = offset.sqrMagnitude;
                if (_sqrStopDistance < sqrMagnitude)
                {
                    // The point lies between player and enemy, at sqrStop divided by the distance
                    // from the player. For example, stop 0.5 and distance 4 give 0.25/4 = 0.0625.
                    var pointNearPlayer = playerPosition - offset / sqrMagnitude * _sqrStopDistance;
                    _controller.Point = pointNearPlayer;
                }
            }
        }
    }
}
