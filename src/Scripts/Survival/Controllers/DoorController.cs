/*
 * Swings a door open away from the player and closes it when they leave. On trigger entry it works
 * out which side the player is on from the sign of their local x. It then asks Building.IsEmpty
 * whether the cell on the far side is clear, and only then allows the door to open. Update opens
 * the door by _step degrees per frame while PlayerDetect reports a player. Otherwise Update turns
 * the door back to its starting rotation at _closeSpeed degrees per second.
 */
using Survival.Components;
using UnityEngine;
using Zenject;
using Construct;
using Construct.Intereface;
using Construct.Model;

namespace Survival.Controllers
{
    public class DoorController : MonoBehaviour, IPlayerDetect
    {
        [SerializeField]
        private float _openAngle;

        [SerializeField]
        private float _step;
        
        [SerializeField]
        private float _closeSpeed;
        
        private Vector3 _worldForward;
        private Vector3 _worldBack;
        
        [Inject] 
        private Building _building;

        private Quaternion _defaultRotate;

        private Vector3 _localPoint;

        private void Start()
        {
            _defaultRotate = transform.localRotation;
            // Sample points half a unit to each side of the door and one unit below it. They are
            // turned into world space once at Start, so they reflect where the door was placed
            // then.
            Vector3 localForward = new Vector3(0.5f, -1, 0.4f);
            Vector3 localBack = new Vector3(-0.5f, -1, 0.4f);
            _worldForward = transform.TransformPoint(localForward);
            _worldBack = transform.TransformPoint(localBack);
        }
        
        private bool _collide;
        
        private void OnTriggerEnter(Collider other)
        {
            // Without an injected Building no side can be checked, so the door never opens.
            if (_building == null)
            {
                return;
            }
            
            if (other.CompareTag("Player"))
            {
                _player = other.transform;
                _localPoint = transform.InverseTransformPoint(_player.position);
                // A player at negative local x opens the door toward positive x, so the cell at
                // positive x (_worldForward) must be empty.
                if (_localPoint.x < 0)
                {
                    if (_building.IsEmpty(_worldForward, Air.Center))
                    {
                        _collide = true;
                    }
                }
                else
                {
                    if (_building.IsEmpty(_worldBack, Air.Center))
                    {
                        _collide = true;
                    }
                }
            }
        }
        
        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                _player = null;
                _collide = false;
            }
        }
        
        /// <summary>
        /// Set by an outside detector through IPlayerDetect. This flag, not the trigger, decides
        /// between opening and closing.
        /// </summary>
        private bool _isPlayerStay;
       
        public void PlayerDetect(bool result)
        {
            _isPlayerStay = result;
        }

        private Transform _player;
        
        private void Update()
        {
            if (!_isPlayerStay)
            {
                if (transform.localRotation != _defaultRotate)
                {
                    transform.localRotation =
                        Quaternion.RotateTowards(transform.localRotation, _defaultRotate, _closeSpeed * Time.deltaTime);
                }
            }
            else
            {
                // Opening also needs the side check that passed on entry. _player is always set
                // while _collide is true, because both are set on entry and cleared on exit.
                if (_collide)
                {
                    _localPoint = transform.InverseTransformPoint(_player.position);
                    if (_localPoint.x < 0)
                    {
                        // Euler y wraps into 0..360, so a door opening positively reads
                        // 0.._openAngle and one still slightly negative reads above 270. With
                        // _openAngle 90 it keeps stepping until y reaches 90. _step is applied per
                        // frame and isn't scaled by time.
                        if (transform.localEulerAngles.y < _openAngle || transform.localEulerAngles.y > 270)
                        {
                            transform.Rotate(Vector3.up, _step);
                        }
                    }
                    else
                    {
                        // Mirror case: opening negatively reads as 360 minus the angle, so
                        // stepping stops once y falls to 360 - _openAngle. Values below 90 cover a
                        // door still on the positive side.
                        if (transform.localEulerAngles.y > 360 - _openAngle || transform.localEulerAngles.y < 90)
                        {
                            transform.Rotate(Vector3.up, -_step);
                        }
                    }
                }
            }
        }
    }
}
