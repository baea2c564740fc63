/*
 * Sends its INavigatorController a random point on the "Island" layer around the current position
 * every _timeInterval seconds. The first point comes after a random whole-second delay shorter
 * than the interval.
 */
using Survival.Ai.Components.Interfaces;
using Survival.Helpers;
using UnityEngine;

namespace Survival.Ai.Components.Behaviour
{
    public class WalkerRandom : MonoBehaviour
    {
        [SerializeField]
        private float _timeInterval = 10f;
        [SerializeField]
        private float _maxDistance = 10f;
        [SerializeField]
        private float _minDistance = 2f;
        
        private System.Random _random;
        private INavigatorController _controller;

        public void Initialize(INavigatorController controller, float maxDistance, float interval)
        {
            _controller = controller;
            _timeInterval = interval;
            _maxDistance = maxDistance;
        }

        private void Awake()
        {
            _random = new System.Random(Mathf.RoundToInt(Time.realtimeSinceStartup * 16384f));
        }

        private void OnEnable()
        {
            // Truncates the interval: 10 gives a start delay of 0 to 9 s, and an interval under 1
            // gives 0. The schedule is read here, so calling Initialize after enabling changes the
            // rate only at the next enable.
            var start = _random.Next((int)_timeInterval);
            InvokeRepeating(nameof(NextPoint), start, _timeInterval);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void NextPoint()
        {
            _controller.Point = PointOnLayer.RandomInCircle("Island", transform.position, _maxDistance, _minDistance, 10, 100);
        }
    }
}
