/*
 * Casts the fishing line. Drop launches the float from the rod tip along the camera's facing.
 * Update moves it under gravity and raycasts each frame's step. The first hit outside layer 29
 * stops the float and calls the collide callback for water or the miss callback for anything else.
 * The line is redrawn from the rod tip to the float every frame, and Disable hides the float and
 * collapses the line.
 */
using System;
using UnityEngine;

namespace Survival.Drawers
{
    public class FishingDrawer : MonoBehaviour
    {
        [SerializeField]
        private LineRenderer _line;

        [SerializeField]
        private float _speed;

        [SerializeField]
        private float _gravity;

        private Transform _camera;

        private Transform _startPosition;
        private Vector3 _velocity, _position, _previous;
        private RaycastHit _hit;
        private bool _flying;
        private Action _onCollide, _onMiss;
        private int _peckCount = 0;
        private void Start()
        {
            // The float stays hidden until Drop, so Update, which needs the rod tip and camera
            // found here, only runs after a cast.
            _startPosition = FindObjectOfType<Survival.Components.Tags.FishingRodTag>().transform;
            _camera = Camera.main.transform;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            _line.SetPosition(0, _startPosition.position);
            _line.SetPosition(1, transform.position);

            if (_flying)
            {
                _position += _velocity*Time.deltaTime;

                Vector3 movement = _position - _previous;

                float distance = movement.magnitude;

                movement /= distance;

                if (distance > 0)
                {
                    // The raycast checks every layer. Hits on layer 29 are passed through, so the
                    // float keeps flying.
                    if (Physics.Raycast(_previous, movement, out _hit, distance))
                    {
                        if (_hit.collider.gameObject.layer != 29)
                        {
                            _flying = false;
                            _position = _hit.point;
                            transform.position = _hit.point;

                            if (_hit.collider.CompareTag("Water"))
                            {
                                _onCollide();
                            }
                            else
                            {
                                _onMiss();
                            }
                        }
                    }
                }
                
                _previous = transform.position;
                transform.position = _position;

                _velocity.y -= _gravity*Time.deltaTime;

                transform.rotation = Quaternion.LookRotation(movement);
            }
        }

        public void Drop()
        {
            _line.positionCount = 2;

            transform.position = _startPosition.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive(true);

            _position = transform.position;
            _previous = _position;

            // The cast speed is fixed at half of _speed along the camera's forward: _speed 10
            // gives 5 units per second before gravity curves the path.
            _velocity = _speed*
                        transform.TransformDirection(new Vector3(0, 0, 0.5f));
            _flying = true;
        }
        
        public void Disable()
        {
            gameObject.SetActive(false);

            _line.SetPosition(0, Vector3.zero);
            _line.SetPosition(1, Vector3.zero); 
        }
        
        /// <summary>
        /// The stored callbacks are invoked without null checks when the float lands, so Listen has
        /// to be called before Drop.
        /// </summary>
        public void Listen(Action onCollide, Action onMiss)
        {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten()
        {
            _onCollide = null;
            _onMiss = null;
        }
    }

}
