/*
 * Throws and pulls back the hook. The hook flies under gravity from the hand and stops on the
 * first surface its raycasts hit. Once at rest, it gathers pickable items within one unit while
 * the player is off an island. Input drives a three-step state machine: PressStart moves from None
 * to Drop and then to Pull, Press returns a 0 to 1 force for the current step, Drop launches the
 * hook with that force, and Take returns the collected uids and resets to None. Hit results reach
 * the caller through the callbacks given to Listen.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using DG.Tweening;
using Survival.Controllers;
using Survival.Signals;
using Things.Enums;
using UnityEngine;
using UnityEngine.UI;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Windows;
using Garmerix;
using Zenject;

namespace Survival.Drawers
{
    public class HookDrawer : MonoBehaviour
    {
        #region Fields
        [Inject] private ArmsDrawer _armsDrawer;

        [Inject]
        private AddSpecialItem _getSpecial;

        [Inject]
        private EventMessage _eventMessage;

        [Inject]
        private MovementController _movement;

        [Inject]
        private AnalyticsRaft _analyticsRaft;
        
        [SerializeField]
        private LineRenderer _line;

        [SerializeField]
        private float _speed;

        [SerializeField]
        private float _gravity;

        /// <summary>
        /// Scales the forward part of the throw direction. Start and every landing reset it to 1.
        /// </summary>
        public float DropSpeed { get; set; }

        [SerializeField]
        private LayerMask _mask;

        [SerializeField]
        private LayerMask _maskHit;

        [Header("-----Drop Object Mesh-----")]
        [SerializeField]
        private MeshFilter _mesh;

        [SerializeField]
        private MeshRenderer _meshRenderer;

        #region Pull item

        [SerializeField] 
        private float _hookBackSpeed = 3f;
        
        /// <summary>
        /// Items caught since the last Take, in the order they were caught.
        /// </summary>
        private readonly List<PickableComponent> _pickable =
            new List<PickableComponent>();

        /// <summary>
        /// Seconds of holding needed for a full-strength throw in Press.
        /// </summary>
        private float _actionTime = 0.1f;

        private Action<double> _onCollide;

        private Action _onMiss;

        private int _defaultMask;

        private float _pressTime, _force;
        private float _hookStartPullDist;
        /// <summary>
        /// The rotation the hook eases toward while being pulled in. It is set on a water or item
        /// hit, with the pitch removed.
        /// </summary>
        private Quaternion _finalLook = Quaternion.identity;
        private Vector2 _vector2Temp1;
        private Vector2 _vector2Temp2;
        private bool _pull;
        #endregion

        #endregion

        #region Components start from
        private Transform _camera, _hand;
        private Vector3 _velocity, _position, _previous;
        private RaycastHit _hit;
        private bool _flying;
        
        #endregion

        #region Mono Behavior

        private void Start()
        {
            DropSpeed = 1;
            _hand = FindObjectOfType<HandTag>().transform;
            _camera = Camera.main.transform;
            // The hook stays hidden until Drop, so Update does not run before the first throw.
            gameObject.SetActive(false);
            _defaultMask = LayerMask.NameToLayer("Default");
        }

        private void Update()
        {
            _line.SetPosition(0, _hand.position);
            _line.SetPosition(1, transform.position);

            if (_flying)
            {
                // Motion is integrated by hand, and the segment from the previous position to the
                // new one is raycast, so a fast hook cannot skip past a thin collider in one
                // frame.
                _position += _velocity * Time.deltaTime;

                Vector3 movement = _position - _previous;

                float distance = movement.magnitude;

                movement /= distance;

                if (distance > 0)
                {
                    if (Physics.Raycast(_previous, movement, out _hit, distance, _maskHit))
                    {
                        _flying = false;
                        DropSpeed = 1;
                        _position = _hit.point;
                        transform.position = _hit.point;
                        // Only a water or item surface counts as a catch, and reports the
                        // horizontal distance to the camera. Any other surface calls the miss
                        // callback and shows the HookNotEnoughDistance message.
                        if(_hit.collider.CompareTag("Water")||_hit.collider.CompareTag("Item"))
                        {
                            _finalLook = Quaternion.Euler(0f, transform.eulerAngles.y, transform.eulerAngles.z);
                            _onCollide((double)HookDistanceAtCamInV2());
                        }                        
                        else
                        {
                            _onMiss();
                            _eventMessage.Fire("HookNotEnoughDistance", EventMessageType.Timer);
                        }
                    }
                }

                // The previous point is taken before the new position is applied, so the next
                // raycast starts from where the hook was placed this frame.
                _previous = transform.position;
                transform.position = _position;

                _velocity.y -= _gravity * Time.deltaTime;

                transform.rotation = Quaternion.LookRotation(movement);
            }
            else
            {
                // At rest, the hook works as a magnet with radius 1 on _mask. Each item it finds
                // while the player is off an island stops floating, becomes unpickable, is
                // parented to the hook and slides to the hook's centre over 0.4 s.
                Collider[] hit = Physics.OverlapSphere(transform.position, 1, _mask);
                foreach (Collider collider in hit)
                {
                    FloatingItemComponent floatingItem = collider.GetComponent<FloatingItemComponent>();
                    if (!_movement.IsOnIsland())
                    {
                        if(floatingItem)
                            floatingItem.IsFloating = false;
                        PickableComponent pickable = collider.GetComponent<PickableComponent>();
                        pickable.Disable();
                        pickable.IsPickable = false;
                        collider.transform.SetParent(transform);
                        collider.transform.DOLocalMove(new Vector3(), 0.4f);
                        _pickable.Add(pickable);
                    }
                }
            }

            if (_pull)
            {
                HookMoveToCam();
            }
        }

        #endregion

        #region Methods
        private void HookMoveToCam()
        {
            if (transform.rotation != _finalLook)
            {
                // A lerp factor of 60 × deltaTime is 1 at 60 frames per second, so at that frame
                // rate the turn is almost instant.
                transform.rotation = Quaternion.Lerp(transform.rotation, 
                    _finalLook, 60*Time.deltaTime);
            }
            // The target keeps the hook's own height, so the pull is horizontal toward the camera.
            // With _speed 9 and _hookBackSpeed 3, the hook moves 3 units per second.
            transform.position = Vector3.MoveTowards(transform.position, 
                new Vector3(_camera.position.x, transform.position.y, 
                    _camera.position.z), _speed/_hookBackSpeed * Time.deltaTime);
        }

        private float HookDistanceAtCamInV2()
        {
            _vector2Temp1.Set(transform.position.x,transform.position.z);
            _vector2Temp2.Set(_camera.position.x, _camera.position.z);
            // Distance in the x-z plane only, ignoring height. The clamp keeps it non-negative.
            return Mathf.Clamp((Vector2.Distance(_vector2Temp1,_vector2Temp2)), 0, Int32.MaxValue);
        }
        /// <summary>
        ///     Drop Hook.
        /// </summary>
        public void Drop()
        {
            _line.positionCount = 2;
            transform.position = _hand.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive(true);
            _position = transform.position;
            _previous = _position;
            // The direction is forward scaled by DropSpeed plus a fixed 0.25 upward, all scaled by
            // the force from Press. With force 0.5, DropSpeed 1 and _speed 10, the local velocity
            // is (0, 1.25, 5) before conversion to world space.
            var calculateAngle = Vector3.forward * DropSpeed + Vector3.up * 0.25f;
            Vector3 transformedDir = transform.TransformDirection(calculateAngle * _force);
            _velocity = _speed * transformedDir;
            _flying = true;
        }

        /// <summary>
        ///     Remove Hook.
        /// </summary>
        public string[] Take()
        {
            gameObject.SetActive(false);

            // Analytics
            if (_pickable.Count > 0 && _pickable[0].Uid == "TutorialThatch")
            {
                _analyticsRaft.OnTutorialEvent($"raft.thatch.collect.{_currentTutorialThatch}");
                _currentTutorialThatch++;
            }
            if (_pickable.Count > 0 && _pickable[0].Uid == "TutorialBox")
            {
                _analyticsRaft.OnTutorialEvent($"box.done");
            }

            _line.SetPosition(0, Vector3.zero);
            _line.SetPosition(1, Vector3.zero);

            List<string> res = new List<string>();

            //Destory or add pickable items to inventory.
            for (int i = 0; i < _pickable.Count; i++)
            {
                // Special items go through the AddSpecialItem signal instead of the returned list,
                // but every caught item is destroyed either way.
                if (!_pickable[i].Special)
                {
                    res.Add(_pickable[i].Uid);
                }
                else
                {
                    _getSpecial.Fire(_pickable[i].Uid);
                }
                _pickable[i].Destroy();
            }
            _pickable.Clear();
            // Resetting to None makes the next PressStart begin a new throw.
            _state = HookState.None;

            return res.ToArray();
        }

        /// <summary>
        ///     Listen Hook.
        /// </summary>
        /// <param name="onCollide">Action when Hook collided.</param>        
        public void Listen(Action<double> onCollide, Action onMiss)
        {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten()
        {
            _onCollide = null;
            _onMiss = null;
        }
        #region State Pull Hook
        private enum HookState
        {
            None,
            Drop,
            Pull
        }
        private string _objectName;
        private HookState _state = HookState.None;
        private int _currentTutorialThatch = 1;

        /// <summary>
        /// Each press moves the state forward. From None, it copies the held item's mesh and starts
        /// timing the throw. From Drop, it records the distance to pull from. From Pull, it moves
        /// the hook toward the camera until StopPress.
        /// </summary>
        public void PressStart()
        {
            if (_state == HookState.None)
            {
                SetDropObjectMesh();
                _state = HookState.Drop;
                _pressTime = Time.time;
            }
            else if (_state == HookState.Drop)
            {
                _state = HookState.Pull;
                _hookStartPullDist = HookDistanceAtCamInV2();
            }
            else
            {
                _pull = true;
            }
        }

        private void SetDropObjectMesh()
        {
            GameObject handObject = _armsDrawer.Current;
            // The copy is skipped when nothing is held, or when the held object has the same name
            // as the one copied last time.
            if (handObject == null || _objectName == handObject.name)
                return;
            MeshFilter test = handObject.GetComponentInChildren<MeshFilter>();
            _mesh.mesh = test.mesh;
            MeshRenderer mesh = handObject.GetComponentInChildren<MeshRenderer>();
            _meshRenderer.materials = mesh.materials;
            _objectName = handObject.name;
        }
        /// <summary>
        ///     Hook Drop Time when player Press or distance Hook At Cam
        /// </summary>
        public float Press()
        {
            _force = 0;
            if (_state == HookState.Drop)
            {
                // Force grows in a straight line over _actionTime: holding for 0.05 s gives 0.5,
                // and anything from 0.1 s on gives 1.
                _force = Mathf.Clamp((Time.time - _pressTime) / _actionTime, 0, 1);
            }
            else if (_state == HookState.Pull)
            {
                // While pulling, force is the share of the starting distance still left: 2 of 8
                // units gives 0.25. A zero starting distance gives 0.
                _force = _hookStartPullDist == 0?0:HookDistanceAtCamInV2()/_hookStartPullDist;
            }
            return _force;
        }
        public void Release()
        {

        }
        public void StopPress()
        {
            _pull = false;
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns the hook to the None state and stops any pull in progress.
        /// </summary>
        public void HookDefaulState()
        {
            _state = HookState.None;
            StopPress();
        }
    }
}
