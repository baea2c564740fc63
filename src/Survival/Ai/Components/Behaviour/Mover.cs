/*
 * Moves a CharacterController toward a target point each LateUpdate and reports the start and stop
 * of motion to its IMoveController. Setting Point switches motion on, unless water avoidance is
 * enabled and its check fails. Move switches motion off once the object is within _minDistance of
 * the point. The controller is asked to check its activity every frame, even while paused, so it
 * can pause or resume this mover based on animation state.
 */
using Survival.Ai.Components.Checkers;
using Survival.Ai.Components.Interfaces;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components.Behaviour
{
    [RequireComponent(typeof(CharacterController))]
    public class Mover : MonoBehaviour, IMover
    {
        private const float GRAVITY = 9.8f;
        [SerializeField]
        private float _speed = 1f;
        [SerializeField]
        private float _minDistance = 1f;

        [SerializeField]
        private bool _waterAvoidanceOn;
    
        [Inject]
        private Swimming _swimming;

        private CharacterController _character;
        private IMoveController _controller;
        private float _minSqrDistance;
        private bool _inMove;
        private Vector3 _point;
        private ICheck _waterAvoidance;
        
        public void Initialize(IMoveController controller, float speed)
        {
            _controller = controller;
            _speed = speed;
            // Uses the injected Swimming signal, so injection must happen before Initialize.
            _waterAvoidance = new WaterAvoidance(gameObject, _swimming);
        }
    
        public Vector3 Point
        {
            set
            {
                // With avoidance on, a failed check stops motion, but the new point is still
                // stored.
                SetMotion(!_waterAvoidanceOn || _waterAvoidance.Check());
                _point = value;
            }
        }

        private bool _pause;
        public bool Pause
        {
            set
            {
                _pause = value;
                // Unpausing does not restart motion; a later Point set is needed for that.
                if (_pause && _inMove)
                {
                    SetMotion(false);
                }
            }
        }

        private void LateUpdate()
        {
            // Runs before the pause check so the controller can lift a pause it set itself.
            _controller.CheckMoveActity();
            // A disabled CharacterController, as on dead enemies, also stops movement.
            if (_pause || !_inMove || !_character.enabled)
                return;

            Move();
        }

        protected void Awake()
        {
            _character = GetComponent<CharacterController>();
            _minSqrDistance = _minDistance * _minDistance;
        }

        private void Move()
        {
            var point = _point;
            var offset = point - transform.position;

            var stop = Vector3.SqrMagnitude(offset) < _minSqrDistance;
            SetMotion(!stop);
            
            if (stop) return;

            // Gravity is applied as a constant downward speed, not as an acceleration.
            offset = offset.normalized * _speed + Vector3.down * GRAVITY;

            transform.LookAt(new Vector3(point.x, transform.position.y, point.z));
            _character.Move(offset * Time.deltaTime);
        }

        private void SetMotion(bool inMove)
        {
            // Notifies the controller only when the motion state actually changes.
            if (_inMove != inMove)
            {
                _inMove = inMove;
                _controller.InMove = _inMove;
            }
        }
    }
}
