/*
 * Drives a zombie enemy through idling, a short rise and a swim toward the nearest object on the
 * attack layer, reporting the end of each move through EnemyActionDone. Idle and Pause schedule a
 * look-at signal, which Update fires once the delay passes, unless the zombie is swimming or a
 * look-at event has already arrived. MoveTo picks a target and runs a DOTween rise, and Swim then
 * sets _moveToPlayer so that Update calls RaftAttack every frame. The move ends in OnEndMove when
 * the zombie gets close to an attack-layer collider, reaches the target or enters certain trigger
 * layers. Pause and Resume freeze the animator and audio, and Update does nothing while paused.
 */
using System;
using System.Linq;
using DG.Tweening;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    public class ZombieMove : MonoBehaviour, IEnemyMove, IEnemyAct
    {
        [Inject]
        private EnemyActionDone _enemyActionDone;
        
        [Inject]
        private PlayerLookAt _lookAt;

        [SerializeField]
        private float _speed;

        [SerializeField]
        private LayerMask _layerForAttack;

        [SerializeField]
        private float _distanceForDetectRaft;
        
        [SerializeField]
        private AudioClip _idleSound;

        [SerializeField]
        private AudioClip _jumpSound;
        
        [SerializeField]
        private AudioClip _swimSound;

        [SerializeField]
        private float _startTime;
        
        /// <summary>
        /// Filled lazily by GetAnimator, so callers go through that method rather than this field.
        /// </summary>
        private Animator _animator;
        private AudioSource _audio;
        /// <summary>
        /// Last index passed to StartAnimation, or -1 after Idle.
        /// </summary>
        private int _actionIndex;
        private Action _endAnimation;
        private Vector3 _target;
        private float _acceleration;
        /// <summary>
        /// True from the end of the rise tween until OnEndMove. It gates both per-frame movement
        /// and trigger handling.
        /// </summary>
        private bool _moveToPlayer;
        private bool _isPause;
        /// <summary>
        /// Time at which Update fires the look-at signal. A value of 0 means nothing is pending.
        /// </summary>
        private float _timeToStart;
        private string _uid;
        
        /// <summary>
        /// Set by any event received after Listen. Once set, it keeps this zombie from firing its
        /// own look-at signal.
        /// </summary>
        private bool _alreadyLookAt;

        public void Idle(params string[] parameters)
        {
            _moveToPlayer = false;
            _actionIndex = -1;
            GetAnimator().SetInteger("Action", 0);
            PlaySound(_idleSound);
            // For example, with Time.time 10 and _startTime 3, the signal fires on the first
            // unpaused Update after 13.
            _timeToStart = Time.time + _startTime;
        }

        public void Move(Vector3 point, float time)
        {
            Debug.Log("move zombie");
            GetAnimator().SetInteger("Action", 1);
        }

        /// <summary>
        /// Index 2 also starts the looping swim sound. The callback is kept until EndJump invokes
        /// it.
        /// </summary>
        public void StartAnimation(int index, Action endAnimation)
        {
            _actionIndex = index;
            _endAnimation = endAnimation;
            GetAnimator().SetInteger("Action", index);
            if (index == 2)
            {
                PlaySoundLoop(_swimSound);
            }
           
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
        }

        public GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            return null;
        }

        public void MoveTo(float acceleration, Action startAttack = null)
        {
            _acceleration = acceleration;
            // Aims 0.2 units below the nearest object. This target is computed before the rise,
            // from the current position.
            _target = GetNearObject() + Vector3.down * 0.2f;
            transform.DOMove(transform.position + Vector3.up * 0.4f, 0.25f).OnComplete(Swim);
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void Listen()
        {
            _lookAt.Listen(OnLookAt);
        }

        public void Unlisten()
        {
            _lookAt.Unlisten(OnLookAt);
        }

        private void OnLookAt(Vector3 arg1, float arg2)
        {
            _alreadyLookAt = true;
        }

        public void Stop()
        {
        }

        /// <summary>
        /// A repeated call returns early, so the look-at delay is not pushed back again. The first
        /// call restarts the delay from now.
        /// </summary>
        public void Pause()
        {
            Debug.Log("PAUSE");
            if (_isPause)
            {
                return;
            }
            _timeToStart = Time.time + _startTime;
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 0;
            }
     
            _isPause = true;
            if (_audio != null)
            {
                _audio.Pause();
            }
        }

        private Animator GetAnimator()
        {
            // Unity's overloaded null check catches a destroyed component. If there is no
            // Animator, the method keeps returning null.
            if (this != null && gameObject != null && _animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }

        public void Resume()
        {
            Debug.Log("RESUME");
            if (!_isPause)
            {
                return;
            }

            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 1;
            }
            _isPause = false;
            if (_audio != null)
            {
                _audio.UnPause();
            }
        }
        
        /// <summary>
        /// Fetches the AudioSource lazily and expects one on this GameObject. Nothing plays while
        /// paused.
        /// </summary>
        private void PlaySound(AudioClip clip)
        {
            if (_isPause)
            {
                return;
            }

            if (_audio == null)
            {
               _audio = GetComponent<AudioSource>();
            }
            
            _audio.PlayOneShot(clip);
        }
        
        /// <summary>
        /// Replaces whatever clip is set and loops it. Unlike PlaySound, it plays even while
        /// paused.
        /// </summary>
        private void PlaySoundLoop(AudioClip clip)
        {
            if (_audio == null)
            {
               _audio = GetComponent<AudioSource>();
            }

            _audio.clip = clip;
            _audio.loop = true;
            _audio.Play();
        }
        
        private void StopSoundLoop()
        {
            _audio.loop = false;
            _audio.Stop();
        }

        private void Swim()
        {
            _moveToPlayer = true;
        }

        private void Update()
        {
            if (_isPause)
            {
                return;
            }

            if (_moveToPlayer)
            {
                RaftAttack();
            }

            // A _timeToStart of 0 doubles as the "nothing pending", flag, which is why it is
            // zeroed before firing.
            if (_timeToStart != 0 && _timeToStart < Time.time && !_moveToPlayer && !_alreadyLookAt)
            {
                _timeToStart = 0;
                _lookAt.Fire(transform.position, 0.5f);
            }
            
        }
        private void RaftAttack()
        {
            // With a speed of 2, a frame time of 0.02 s and an acceleration of 1.5, the zombie
            // moves 0.06 units this frame.
            var step = _speed * Time.deltaTime * _acceleration;
            transform.position = Vector3.MoveTowards(transform.position, _target, step);
            transform.LookAt(_target);
            
            // Checking the current value keeps Action from being set again every frame. The wider
            // sphere, 4 units beyond the detect distance, switches to animation 5 before the inner
            // check stops the move.
            if (GetAnimator().GetInteger("Action") != 5)
            {
                var colliders = Physics.OverlapSphere(transform.position, _distanceForDetectRaft + 4f, _layerForAttack);

                if (colliders.Length > 0)
                {
                    GetAnimator().SetInteger("Action", 5);
                }
            }

            var colliders2 = Physics.OverlapSphere(transform.position, _distanceForDetectRaft, _layerForAttack);
            
            if (colliders2.Length > 0)
            {
                OnEndMove();
                return;
            }

            // Exact equality works because MoveTowards returns the target itself once it lies
            // within a step.
            if (transform.position == _target)
            {
                OnEndMove();
            }
        }

        /// <summary>
        /// Clears the flag first, so Update and OnTriggerEnter stop acting on this move. It then
        /// turns toward a point 0.3 above the target over 0.5 s and sinks to y -0.15 over 0.15 s.
        /// </summary>
        private void OnEndMove()
        {
            _moveToPlayer = false;
            transform.DOLookAt(_target + Vector3.up * 0.3f, 0.5f);
            transform.DOMoveY(-0.15f, 0.15f);

            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        /// <summary>
        /// Searches 200 units and keeps only colliders whose y is exactly 0, then returns the
        /// closest of them. With no match it returns the zombie's own position.
        /// </summary>
        public Vector3 GetNearObject()
        {
            var colliders = Physics.OverlapSphere(transform.position, 200, _layerForAttack);

            if (colliders.Length > 0)
            {
                var objs = colliders.ToList().FindAll(f => f.transform.position.y == 0);
                var sortedObject = objs.OrderBy(f => Vector3.Distance(f.transform.position, transform.position));
                var obj = sortedObject.FirstOrDefault();
                if (obj != null)
                {
                    return obj.transform.position;
                }
            }

            Debug.Log("[SharkMove] Error find object for attack");
            
            return transform.position;
        }

        public void EndJump()
        {
            _endAnimation?.Invoke();
        }

        public void PlayJumpWater()
        {
            PlaySound(_jumpSound);
        }

        /// <summary>
        /// Ignored unless swimming. Touching layer 0 or 19 ends the move early.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (!_moveToPlayer)
            {
                return;
            }

            Debug.Log(other.gameObject.layer);
            if (other.gameObject.layer == 0 || other.gameObject.layer == 19)
            {
                Debug.Log("WALL");
                OnEndMove();
            }
        }
    }
}
