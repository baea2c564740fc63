/*
 * Drives the first-person player body: a CharacterController moves in local space, yaw turns the
 * root and pitch turns its first child, each kept within a clamp. Signal listeners added in Awake
 * route heavy damage to a sound, tutorial steps to a look check and look-at requests to a smoothed
 * turn that LateUpdate spreads over frames. It also tracks ladder contact with the facing angle
 * toward the ladder, the water level for swimming, and controller height from the global map
 * position. Update does nothing while the application lacks focus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Survival.Signals;
using Other;

namespace Survival.Views
{
    [RequireComponent(typeof(CharacterController))]
    public class Movement : MonoBehaviour
    {
        [SerializeField]
        private AudioSource _audio;
        [SerializeField]
        private AudioClip _getDamageAudioClip;

        [Inject]
        private Damage _onDamage;
        [Inject]
        private TutorialStepDone _stepDone;
        [Inject]
        private PlayerLookAt _playerLookAt;
        [Inject]
        private LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        [Inject]
        private Observer.ObserverManager _observerManager;

        private CharacterController _controller;
        private Quaternion _rotation;
        private Transform _transform;
        private Transform _child;
        private bool _grounded;

        private float _yaw;
        private float _pitch;

        public float GroundDistance { private set; get; }
        private RaycastHit _hit;

        /// <summary>
        /// Holds at most one ladder: EnterLadder adds only while none is touched, and contact ends
        /// only when the list is empty.
        /// </summary>
        private List<GameObject> _usedLadder = new List<GameObject>();

        private bool _tutorial;

        private WaterMove _water;

        private bool _isRotaion;
        private Vector2 _rotateDelta;
        private int _rotateCount;
        private float _neededPitch;
        private float _neededYaw;

        private bool _touchLadder;

        private bool _hasFocus = true;
        private float _lookAngle;

        /// <summary>
        /// Ladder use needs contact and a facing angle under 150 degrees between forward and the
        /// direction to the ladder, both measured flat on XZ.
        /// </summary>
        public bool UseLadder => _touchLadder && _lookAngle < 150;

        public bool Grounded => _grounded;

        public Vector3 Position
        {
            get
            {
                // The transform is cached on first use so this works even if Awake has not run
                // yet.
                if (_transform == null)
                {
                    _transform = transform;
                }

                return _transform.position;
            }
        }

        private void Awake()
        {
            _controller = GetComponent<CharacterController>();
            _transform = transform;
            // The first child is the pitch pivot that Pitch and FocusOn turn.
            _child = _transform.GetChild(0);
            // The root's starting local rotation is the base that both Yaw and Pitch rotate from.
            _rotation = transform.localRotation;
            _water = FindObjectOfType<WaterMove>();

            _onDamage.Listen(PlayAudio);
            _stepDone.Listen(OnTouch);
            _playerLookAt.Listen(FocusOn);
            _unloadLevel.Listen(Dispose);
            _observerManager.GetObserver<GlobalMap.Data.Position>("PlayerPosition").Update += ChangePlayerPosition;
        }

        public void SetPosition(Vector3 position)
        {
            if (_transform == null)
            {
                _transform = transform;
            }

            _transform.position = position;
        }

        public void LookAt(Vector3 position)
        {
            if (_transform == null)
            {
                _transform = transform;
            }

            _transform.LookAt(position);
        }

        public Vector3 Velocity => _controller.velocity;

        public void Yaw(float angle, float clamp)
        {
            // Accumulated yaw is wrapped and clamped, then applied to the root relative to its
            // starting rotation.
            _yaw = Clamp(_yaw + angle, clamp);
            _transform.localRotation = _rotation * Quaternion.AngleAxis(_yaw, Vector3.up);
        }

        public void Pitch(float angle, float clamp)
        {
            _pitch = Clamp(_pitch + angle, clamp);
            // Only the child tilts, around the left axis, so a positive angle tilts it upward.
            _child.localRotation = _rotation * Quaternion.AngleAxis(_pitch, Vector3.left);
        }

        private void ChangePlayerPosition(GlobalMap.Data.Position position)
        {
            bool global = position == GlobalMap.Data.Position.Island;

            if (_controller)
            {
                // The controller is taller on the island (1.6) than elsewhere (1.2).
                _controller.height = global ? 1.6f : 1.2f;
            }
        }
        
        /// <summary>
        /// Removes the signal listeners added in Awake when the level unloads.
        /// </summary>
        private void Dispose()
        {
            _onDamage.Unlisten(PlayAudio);
            _stepDone.Unlisten(OnTouch);
            _playerLookAt.Unlisten(FocusOn);
            _unloadLevel.Unlisten(Dispose);
        }

        private void PlayAudio(string s, int damage)
        {
            // Only hits above 2 damage play the sound.
            if (damage > 2)
            {
                Play(_getDamageAudioClip);
            }
        }

        private void OnTouch(string uid)
        {
            if (uid == "Move")
            {
                _tutorial = true;
            }
        }

        public void Play(AudioClip clip)
        {
            _audio.PlayOneShot(clip);
        }

        public void Move(ref Vector3 velocity)
        {
            // Velocity comes in local axes; it is turned into world space and scaled by frame time
            // before the move.
            var flags = _controller.Move(_transform.TransformDirection(velocity) * Time.deltaTime);
            _grounded = (flags & CollisionFlags.Below) != 0;
        }

        /// <summary>
        /// Wraps once by 360 and then clamps to plus or minus half: 370 with half 80 becomes 10,
        /// and -400 becomes -40.
        /// </summary>
        private static float Clamp(float angle, float half)
        {
            if (angle < -360F) angle += 360F;
            if (angle > 360F) angle -= 360F;
            return Mathf.Clamp(angle, -half, half);
        }

        public bool IsSwimming()
        {
            // Casts a sphere of radius 0.25 down up to 10 units against the Foundation layer to
            // record the distance to ground below.
            Physics.SphereCast(transform.position, 0.25f, -transform.up, out _hit, 10f, LayerMask.GetMask("Foundation"));
            GroundDistance = _hit.distance;

            // Swimming is decided by height alone: at or below the water surface.
            return transform.position.y <= WaterLevel();
        }

        public float WaterLevel()
        {
            // With no WaterMove found in Awake, the water surface is taken as y 0.
            return _water == null ? 0 : _water.transform.position.y;
        }

        private void Update()
        {
            if (!_hasFocus)
            {
                return;
            }

            if (_touchLadder)
            {
                Vector2 p1 = new Vector2(_usedLadder[0].transform.position.x, _usedLadder[0].transform.position.z);
                Vector2 p2 = new Vector2(transform.position.x, transform.position.z);
                Vector2 p3 = new Vector2(transform.forward.x, transform.forward.z);
                Vector2 vector1 = p1 - p2;

                // Angle between facing and the direction to the touched ladder, ignoring height; 0
                // means facing it.
                _lookAngle = Vector2.Angle(p3, vector1);
            }

            if (_tutorial)
            {
                // After the Move tutorial step, turning the view into either narrow band fires
                // Look once and clears the flag.
                if ((_child.eulerAngles.y > 340 && _child.eulerAngles.y < 345) 
                    || (_child.eulerAngles.y > 15 && _child.eulerAngles.y < 20))
                {
                    _tutorial = false;
                    _stepDone.Fire("Look");
                }
            }
        }

        private void LateUpdate()
        {
            if (!_isRotaion)
            {
                return;
            }

            // Applies one slice of the turn per frame; when slices run out it snaps to the exact
            // target and stops. These angles reach the transforms on the next Yaw or Pitch call.
            if (_rotateCount > 0)
            {
                _rotateCount--;
                _yaw += _rotateDelta.x;
                _pitch += _rotateDelta.y;
            }
            else
            {
                _yaw = _neededYaw;
                _pitch = _neededPitch;
                _isRotaion = false;
            }
        }

        private void FocusOn(Vector3 position, float time)
        {
            if (_child == null)
            {
                return;
            }

            _isRotaion = true;
            var euler =
                Quaternion.LookRotation(((position - _child.position)).normalized,
                    _child.up).eulerAngles;

            // Converts the look rotation to this class's pitch sign: euler.x 30 (looking down)
            // gives -30, and 330 (looking up) gives 30.
            _neededPitch = euler.x <= 180 ? -euler.x : 360 - euler.x;
            _neededYaw = euler.y;

            float deltaPitch = _neededPitch - _pitch;
            float deltaYaw = _neededYaw - _yaw;

            // Takes the short way round: a yaw delta of 350 becomes -10, and -350 becomes 10.
            if (Math.Abs(deltaYaw) > 180)
            {
                deltaYaw = (Math.Abs(deltaYaw) - 360) * Math.Sign(deltaYaw);
            }

            float speed = 1.0f;
            // Fraction of the turn per slice: a fixed step of 0.02 over a time of 0.5 gives 0.04,
            // so 25 slices, one per LateUpdate frame.
            float c = (Time.fixedUnscaledDeltaTime * speed) / time;

            deltaPitch *= c;
            deltaYaw *= c;

            _rotateCount = (int)(1 / c);
            _rotateDelta = new Vector2(deltaYaw, deltaPitch);
        }

        private IEnumerator DoFocusOn(Vector3 position, float time)
        {
            float currentPitch = _pitch;
            float currentYaw = _yaw;

            Vector3 euler = Quaternion.LookRotation((position - _child.position).normalized, _child.up).eulerAngles;

            _neededPitch = -euler.x;
            _neededYaw = euler.y;

            float speed = 1.0f;

            float c = (Time.deltaTime * speed) / time;

            int framesCount = (int) (1 / c);
            float deltaPitch = (_neededPitch - _pitch) * c;
            float deltaYaw = _neededYaw - _yaw;

            if (deltaYaw > 180)
            {
                deltaYaw = (_neededYaw - _yaw) - 360;
            }

            deltaYaw *= c;

            for (int i = 0; i < framesCount; ++i)
            {
                _pitch += deltaPitch;
                _yaw += deltaYaw;
                yield return null;
            }

            _pitch = _neededPitch;
            _yaw = _neededYaw;
        }

        /// <summary>
        /// A second ladder entered while one is already touched is not recorded.
        /// </summary>
        public void EnterLadder(GameObject obj)
        {
            if (_touchLadder)
            {
                return;
            }

            _usedLadder.Add(obj);
            _touchLadder = true;
        }

        public void ExitLadder(GameObject obj)
        {
            if (!_touchLadder)
            {
                return;
            }

            // Contact ends only when the recorded ladder is the one being left.
            _usedLadder.Remove(obj);

            if (_usedLadder.Count == 0)
            {
                _touchLadder = false;
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            // While unfocused, Update skips the ladder and tutorial checks.
            _hasFocus = hasFocus;
        }
    }
}
