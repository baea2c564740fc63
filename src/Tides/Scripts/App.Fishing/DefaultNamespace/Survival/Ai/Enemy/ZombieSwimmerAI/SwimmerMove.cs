/*
 * Moves a swimming enemy toward the nearest flat construction on the attack layers and reports
 * each outcome through the EnemyActionDone signal under the uid given to SetUid. MoveToNearObject
 * chooses a target with GetNearObject and lifts the body with a short DOTween move. When that
 * tween completes, Swim sets _moveToPlayer, and from then on Update calls RaftAttack on every
 * unpaused frame. RaftAttack steps toward _target, switches the animator to action 5 near
 * attack-layer colliders, and detours sideways once a second when other enemies crowd it. It ends
 * in OnEndMove on arrival or on contact with the attack layers, and OnTriggerEnter can also end
 * it. Pause and Resume freeze and restore the animator and audio together.
 */
using System;
using System.Linq;
using Construct.Model;
using DG.Tweening;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Random = UnityEngine.Random;


namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI
{
    public class SwimmerMove : MonoBehaviour, IEnemyMove, IEnemyAct
    {
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private PlayerLookAt _lookAt;
        [Inject] private BuilderHelper _builderHelper;
        /// <summary>
        /// Base speed in RaftAttack, multiplied by _acceleration and the frame time.
        /// </summary>
        [SerializeField] private float _speed;
        [SerializeField] private LayerMask _layerForAttack;
        
        /// <summary>
        /// Radius on _layerForAttack: inside it RaftAttack ends the move, and inside it plus 3 the
        /// animator switches to action 5.
        /// </summary>
        [SerializeField] private float _distanceForDetectRaft;
        [SerializeField] private AudioClip _swimSound;
        [SerializeField] private AudioClip _jumpSound;
        
        private Animator    _animator;
        private AudioSource _audio;
        private int         _actionIndex;
        /// <summary>
        /// Callback stored by either StartAnimation overload and invoked by EndJump.
        /// </summary>
        private Action      _endAnimation;
        /// <summary>
        /// The raft point from GetNearObject lowered by 0.2, or a detour point at y -0.5 while
        /// _tempSwim is set.
        /// </summary>
        private Vector3     _target;
        private float       _acceleration;
        /// <summary>
        /// Set by Swim when the lift tween completes and cleared by OnEndMove. It gates both
        /// RaftAttack in Update and OnTriggerEnter.
        /// </summary>
        private bool        _moveToPlayer;
        private string      _uid;
        
        private bool        _isPause;
        /// <summary>
        /// True while swimming to a detour point after crowding. While it is set, RaftAttack skips
        /// the switch to action 5 until a new raft target is found.
        /// </summary>
        private bool        _tempSwim;
        /// <summary>
        /// Time.time at which RaftAttack next runs its crowding check.
        /// </summary>
        private float       _onePerSecond;

        public void Idle(params string[] parameters)
        {
        }
        /// <summary>
        /// Ignores point and time and only sets the animator's Action to 1.
        /// </summary>
        public void Move(Vector3 point, float time)
        {
            Debug.Log("move zombie");
            GetAnimator().SetInteger("Action", 1);
        }
        public void StartAnimation(int index, Action endAnimation)
        {
            _actionIndex             = index;
            _endAnimation            = endAnimation;
            GetAnimator().SetInteger("Action", index);
            
            if (index == 2)
            {
                // Because this uses +=, every call with index 2 shifts _speed again, so the
                // offsets accumulate instead of resetting.
                _speed += Random.Range(-0.08f, 0.08f);
                
                PlaySoundLoop(_swimSound);
            } 
            if (index == 4)
            {
                // Slides 0.5 units toward negative x over 0.5 seconds while action 4 plays.
                transform.DOMoveX(transform.position.x - 0.5f, 0.5f);
            }
        }
        public void StartAnimation(string uid, Action endAnimation = null)
        {
            _endAnimation            = endAnimation;
            GetAnimator().SetTrigger(uid);
        }
        public GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            _acceleration = acceleration;
            // Adding 0.2 downward to GetNearObject's y of -0.15 gives -0.35; for example, a
            // collider at (3, 0, 7) yields (3, -0.35, 7). Adding to negative infinity leaves
            // negative infinity, so the check below still matches an empty search.
            _target = GetNearObject() + Vector3.down * 0.2f;
            
            // With no target, AddAction is fired and the swimmer never starts moving. Otherwise it
            // rises 0.4 over 0.25 seconds before Swim starts the per-frame approach.
            if(_target.Equals(Vector3.negativeInfinity))
                _enemyActionDone.Fire(_uid, TypeEndAction.AddAction);
            else
                transform.DOMove(transform.position + Vector3.up * .4f, 0.25f).OnComplete(Swim);

            // The result is reported through _enemyActionDone, never through the return value.
            return null;
        }
        public void MoveTo(float acceleration, Action startAttack = null)
        {
        }
        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void Listen()
        {
            
        }

        public void Unlisten()
        {
            
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Repeated calls are ignored through _isPause, so Resume restores the animator speed once.
        /// </summary>
        public void Pause()
        {
            Debug.Log("PAUSE");
            if (_isPause)
                return;
            
            var anim = GetAnimator();
            if (anim != null)
                anim.speed = 0;

            _isPause = true;
            
            // _audio is only fetched once a sound has played, so before that there is nothing to
            // pause.
            if(_audio !=  null)_audio.Pause();
        }

        private Animator GetAnimator()
        {
            // Caches the Animator on first use. The this != null test uses Unity's
            // destroyed-object comparison, so a destroyed swimmer returns whatever was cached,
            // possibly null.
            if (this != null && gameObject != null && _animator == null)
                _animator = GetComponent<Animator>();
            return _animator;
        }

        public void Resume()
        {
            Debug.Log("RESUME");
            if (!_isPause)
                return;
            
            var anim = GetAnimator();
            if (anim != null)
                anim.speed = 1; 
            
            _isPause = false;
            
            if(_audio !=  null)_audio.UnPause();
        }

        private void PlaySound(AudioClip clip)
        {
            // One-shot sounds are skipped while paused, whereas PlaySoundLoop still plays.
            if (_isPause)
                return;
            
            if (_audio == null)
                _audio = GetComponent<AudioSource>();
            
            _audio.PlayOneShot(clip);
        }
        
        private void PlaySoundLoop(AudioClip clip)
        {
            if (_audio == null)
                _audio = GetComponent<AudioSource>();

            // Replaces any current clip and restarts playback as a loop.
            _audio.clip = clip;
            _audio.loop = true;
            _audio.Play();
        }
        
        private void StopSoundLoop()
        {
            if (_audio == null)
                _audio = GetComponent<AudioSource>();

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
                return;
            
            if (_moveToPlayer)
                RaftAttack();
        }
        private void RaftAttack()
        {
            // For example, _speed 1.5, _acceleration 4 and a 0.02 s frame give a step of 0.12
            // units; MoveTowards never overshoots _target.
            var step = _speed * Time.deltaTime * _acceleration ;
            
            transform.position = Vector3.MoveTowards(transform.position, _target, step);
            transform.LookAt(_target);

            if (GetAnimator().GetInteger("Action") != 5)
            {
                if(!_tempSwim)
                {
                    // The sphere is 3 units wider than the stopping radius, so action 5 begins
                    // before the move ends.
                    var cond = Physics.CheckSphere(transform.position, _distanceForDetectRaft + 3, _layerForAttack);
                    if (cond)
                    {
                        GetAnimator().SetInteger("Action", 5);
                    }
                }
            }
            
            if (_onePerSecond < Time.time)
            {
                // Samples a point 0.5 units below the swimmer with radius 0.8 on the Enemy layer,
                // and more than one hit counts as crowding.
                var colliderSwimmer = Physics.OverlapSphere(transform.position + Vector3.down * 0.5f, 0.8f,
                    LayerMask.GetMask("Enemy"));

                if (colliderSwimmer.Length > 1)
                {
                    _tempSwim = true; 
                    // The detour goes 2.5 to 4.5 units toward negative x and 2.5 to 5.5 units
                    // along z, in a random direction. Multiplying Vector3.back by the negative
                    // range gives positive z.
                    if(Random.Range(0, 2) == 0)
                        _target = transform.position + Vector3.left * Random.Range(2.5f, 4.5f) + Vector3.back * Random.Range(-5.5f, -2.5f);
                    else
                        _target = transform.position + Vector3.left * Random.Range(2.5f, 4.5f) + Vector3.back * Random.Range(2.5f, 5.5f);
                     
                    _target = new Vector3(_target.x, -0.5f, _target.z);
                    
                    if (GetAnimator().GetInteger("Action") == 5)
                    {
                        // Leaves action 5 for the detour; it cannot return to 5 until _tempSwim
                        // clears.
                        GetAnimator().SetInteger("Action", -1);
                    }
                }
                
                // Rescheduled whether or not crowding was found.
                _onePerSecond = Time.time + 1f;
            }
            
            if (_tempSwim)
            {
                // Within 0.1 of the detour point, a new raft target is looked up. If none exists,
                // the swimmer keeps the detour point, lands on it exactly, and OnEndMove fires
                // below.
                if ((transform.position - _target).magnitude < 0.1f)
                {
                    var tempTarget = GetNearObject() + Vector3.down * 0.2f;
                    if (!tempTarget.Equals(Vector3.negativeInfinity))
                    {
                        _tempSwim = false;
                        _target = tempTarget;
                    }
                }
            }
            
            var cond2 = Physics.OverlapSphere(transform.position, _distanceForDetectRaft, _layerForAttack);

            if (cond2.Length > 0)
            {
                OnEndMove();
                return;
            }
            
            // Vector3 == compares approximately, and MoveTowards lands exactly on _target once the
            // step covers the remaining distance.
            if(transform.position == _target)
                OnEndMove();
        }
        /// <summary>
        /// Movement stops because Update no longer calls RaftAttack. The swimmer turns toward a
        /// point 0.3 above the target over 0.5 seconds and Done is reported.
        /// </summary>
        private void OnEndMove()
        {
            _moveToPlayer = false;
            transform.DOLookAt(_target + Vector3.up * 0.3f, 0.5f);
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
            
        }
        /// <summary>
        /// Searches 200 units around the swimmer on the attack layers and returns the chosen
        /// collider's x and z with y -0.15. It returns negative infinity when nothing is found.
        /// </summary>
        public Vector3 GetNearObject()
        {
            var colliders = Physics.OverlapSphere(transform.position, 200, _layerForAttack);
            
            if (colliders.Length <= 0)
            {
                Debug.Log($"[SwimmerMove] Error find object for attack");
                return Vector3.negativeInfinity;
            }

            // Only colliders whose transform sits exactly at y 0 are kept.
            var select = colliders.ToList().FindAll((f) => f.transform.position.y == 0); 
            
            if (select == null || select.Count == 0)
            {
                return Vector3.negativeInfinity;
            }

            var orderedCollliders = select.OrderBy(f => Vector3.Distance(f.transform.position, transform.position));
            // The nearest kept collider is the fallback if no collider qualifies in the loop.
            var nearColl = orderedCollliders.FirstOrDefault();

            foreach (var model in orderedCollliders)
            {
                var c = model.GetComponent<ConstructionInstance>();
                // Prefers the nearest collider that has a ConstructionInstance and no wall at its
                // position according to BuilderHelper.HasWall.
                if(c != null && !_builderHelper.HasWall(model.transform.position))
                {
                    nearColl = model;
                    break;
                }
            }
            
            if (nearColl != null)
            {
                Vector3 target = new Vector3(nearColl.transform.position.x, -0.15f, nearColl.transform.position.z);
                return target;
            }
            
            return Vector3.negativeInfinity;
        }
        
        
        /// <summary>
        /// Invokes the callback stored by the last StartAnimation call, if there is one.
        /// </summary>
        public void EndJump()
        {
            if(_endAnimation != null)
                _endAnimation();
        }

        public void EndSwim3()
        {
            // Reads _animator directly, so it relies on GetAnimator having filled the cache
            // earlier.
            _animator.SetInteger("Action", 7);
        }

        public void PlayJumpWater()
        {
            // Plays only when a jump clip is assigned, and PlaySound skips it while paused.
            if (_jumpSound != null)
            {
                PlaySound(_jumpSound);
            }
        }
        
        private void OnTriggerEnter(Collider other)
        {
            if (!_moveToPlayer)
                return;

            Debug.Log(other.gameObject.layer);
            // Layer 0 is Unity's Default layer; layer 19 is matched by number.
            if (other.gameObject.layer == 0 || other.gameObject.layer == 19)
            {
                Debug.Log("WALL");
                OnEndMove();
            }
        }
    }
}
