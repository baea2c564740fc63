/*
 * Moves one commando enemy in two phases: it swims to the nearest raft piece, then walks on the
 * raft toward the player. Update checks its flags in a fixed order, and the first one set wins:
 * the swim phase (RaftAttack), then the climb timer, then the timer for destroying a blocking
 * construction, then on-raft pursuit (PlayerAttack). Each phase ends by firing EnemyActionDone
 * with the stored uid, so SetUid must be called before any movement. Animations are driven by
 * named triggers or the "Action" integer. Pause and Resume freeze the animator and audio, and
 * Update does nothing while paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Construct.Controllers;
using Construct.Model;
using DG.Tweening;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommando
{
    public class CommandoMove : MonoBehaviour, IEnemyMove, IEnemyAct
    {
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private PlayerLookAt _lookAt;
        [Inject] private BuilderHelper _builderHelper;
        [Inject] private Movement _player;
        [Inject] private Builder _builder;

        /// <summary>
        /// Base speed, multiplied by movement speed, acceleration and deltaTime. Each "Swim" start
        /// shifts it by a random amount of up to 0.08 either way, and that shift adds up over
        /// repeated starts.
        /// </summary>
        [SerializeField] private float _speed;
        /// <summary>
        /// Raft-piece layers. They end swimming on contact, supply swim targets and count as ground
        /// under the enemy's feet.
        /// </summary>
        [SerializeField] private LayerMask _layerForAttack;
        [SerializeField] private float _distanceForDetectRaft;
        /// <summary>
        /// Current movement goal, shared by the swim, chase and detour logic. The climb nudge uses
        /// its normalized value.
        /// </summary>
        private Vector3 _target;
        [SerializeField] private float _timeToDestroyObject;
        [SerializeField] private AudioClip _swimSound;
        [SerializeField] private AudioClip _jumpSound;

        private Animator _animator;
        private AudioSource _audio;

        private Action _endAnimation;

        private float _acceleration;

        private bool _moveToPlayer;
        private bool _moveToPlayerOnRaft;

        private bool _isMoveZomb;
        private bool _isMoveZomb2;
        private bool _isPause;

        private string _uid;
        /// <summary>
        /// Time after which the enemy may fall when nothing is under it. A value of 0 means the
        /// check is not armed. It is armed 0.4 s after a climb ends.
        /// </summary>
        private float _timeToCanFall;
        /// <summary>
        /// End time of the current climb. While it is nonzero, Update does nothing else.
        /// </summary>
        private float _waitClimb;

        /// <summary>
        /// End time for destroying _objectForDestroy. While it is nonzero, pursuit is suspended.
        /// </summary>
        private float _timerDestroyObject;
        private string _objectForDestroy;
        private float _movementSpeed;
        private float _attackRange;
        /// <summary>
        /// Next time the crowd check in RaftAttack may run, which limits it to once per second.
        /// </summary>
        private float _onePerSecond;
        /// <summary>
        /// True while the enemy swims a detour away from other enemies.
        /// </summary>
        private bool _tempSwim;

        /// <summary>
        /// Counts, per construction uid, how often that construction has blocked the enemy. It is
        /// created lazily in ContinueWalk.
        /// </summary>
        private Dictionary<string, int> _constuctionsNotAllowWalk;

        /// <summary>
        /// Reads movement speed and attack range from strings. With no parameters, the previous
        /// values stay. TryParse writes 0 to its out field when parsing fails.
        /// </summary>
        public void Idle(params string[] parameters)
        {
            if (parameters.Length == 0)
                return;

            _movementSpeed = 1;
            _attackRange = 1;

            float.TryParse(parameters[0], out _movementSpeed);
            float.TryParse(parameters[1], out _attackRange);
        }

        public void Move(Vector3 point, float time)
        {
        }

        /// <summary>
        /// Stores the callback for EndJump. "Climb" sets a 1.25 s timer that matches the tween, so
        /// Update fires Done when the climb ends. The tween moves the enemy 0.4 units opposite the
        /// normalized _target.
        /// </summary>
        public void StartAnimation(string uid, Action endAnimation)
        {
            _endAnimation = endAnimation;
            GetAnimator().SetTrigger(uid);
            if (uid == "Climb")
            {
                _waitClimb = Time.time + 1.25f;
                transform.DOMove(transform.position - _target.normalized * 0.4f, 1.25f);
            }

            if (uid == "Swim")
            {
                _speed += Random.Range(-0.08f, 0.08f);
            }
        }

        /// <summary>
        /// Index 0 starts the looping swim sound. Index 4 slides the enemy 0.5 units toward −x over
        /// 0.5 s. IsCanMove uses index 3 for destroying a construction.
        /// </summary>
        public void StartAnimation(int index, Action endAnimation)
        {
            _endAnimation = endAnimation;
            GetAnimator().SetInteger("Action", index);

            if (index == 0)
            {
                PlaySoundLoop(_swimSound);
            }

            if (index == 4)
            {
                transform.DOMoveX(transform.position.x - 0.5f, 0.5f);
            }

            Debug.Log(index);
        }

        /// <summary>
        /// Aims 0.2 below the nearest raft piece. GetNearObject returns negative infinity when
        /// nothing is found; in that case AddAction is fired and swimming never starts. The method
        /// always returns null.
        /// </summary>
        public GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            _acceleration = acceleration;
            _target = GetNearObject() + Vector3.down * 0.2f;
            if (float.IsNegativeInfinity(_target.x))
            {
                _enemyActionDone.Fire(_uid, TypeEndAction.AddAction);
            }
            else
            {
                _moveToPlayer = true;
            }

            return null;
        }

        /// <summary>
        /// Clears any detour in progress and sets the height to 0.082 before Update starts chasing
        /// the player on the raft.
        /// </summary>
        public void MoveTo(float acceleration, Action startAttack = null)
        {
            _isMoveZomb = false;
            _isMoveZomb2 = false;
            transform.position = new Vector3(transform.position.x, 0.082f, transform.position.z);
            _moveToPlayerOnRaft = true;
            _acceleration = acceleration;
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

        /// <summary>
        /// Stops on-raft pursuit and cancels a pending destruction. It does not end the swim phase.
        /// </summary>
        public void Stop()
        {
            _moveToPlayerOnRaft = false;
            _timerDestroyObject = 0;
        }

        /// <summary>
        /// Repeated calls do nothing because of _isPause. The AudioSource may still be uncached
        /// here, which is why it is checked for null.
        /// </summary>
        public void Pause()
        {
            Debug.Log("PAUSE");
            if (_isPause)
                return;

            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 0;
            }

            _isPause = true;

            if (_audio != null)
                _audio.Pause();
        }

        /// <summary>
        /// Caches the Animator on first use. The `this != null` test uses Unity's destroyed-object
        /// check, so a destroyed component skips GetComponent.
        /// </summary>
        private Animator GetAnimator()
        {
            if (this != null && gameObject != null && _animator == null)
                _animator = GetComponent<Animator>();

            return _animator;
        }

        public void Resume()
        {
            Debug.Log("RESUME");
            if (!_isPause)
                return;

            var animator = GetAnimator();

            if (animator != null)
            {
                animator.speed = 1;
            }

            _isPause = false;

            if (_audio != null)
                _audio.UnPause();
        }

        /// <summary>
        /// One-shot sounds are dropped while paused. The looping swim sound is not checked this
        /// way.
        /// </summary>
        private void PlaySound(AudioClip clip)
        {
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

            _audio.clip = clip;
            _audio.loop = true;
            _audio.Play();
        }

        private void Update()
        {
            if (_isPause)
                return;

            // The swim phase takes priority and returns at once, so none of the on-raft checks run
            // while swimming.
            if (_moveToPlayer)
            {
                RaftAttack();
                return;
            }

            if (_waitClimb != 0)
            {
                if (_waitClimb < Time.time)
                {
                    // The climb is over: hand control back with Done and allow a fall check 0.4 s
                    // later.
                    _waitClimb = 0;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                    _timeToCanFall = Time.time + 0.4f;
                }

                return;
            }

            if (_timerDestroyObject != 0)
            {
                if (_timerDestroyObject < Time.time)
                {
                    // Destruction is over: remove the construction through Builder, restart
                    // walking and resume pursuit.
                    _timerDestroyObject = 0f;
                    _builder.RemoveObject(_objectForDestroy);
                    StartAnimation("Move", null);
                    _moveToPlayerOnRaft = true;
                    
                }

                return;
            }

            if (_moveToPlayerOnRaft)
                PlayerAttack();
        }

        private void PlayerAttack()
        {
            // The fall runs only once the climb grace time has passed and the sphere under the
            // feet finds no raft layer. Pursuit is switched off, so this cannot repeat. The enemy
            // sinks to y −1.8 over 0.5 s, then AddAction is fired.
            if (!_moveToPlayer && _timeToCanFall != 0 && _timeToCanFall < Time.time && NotFoundationForZomb())
            {
                _timeToCanFall = Time.time + 0.01f;
                _moveToPlayerOnRaft = false;
                StartAnimation("Fall", null);

                transform.DOMoveY(-1.8f, 0.5f).OnComplete(() =>
                {
                    _enemyActionDone.Fire(_uid, TypeEndAction.AddAction);
                });

                return;
            }

            if (IsCanMove())
            {
                // Hands over to the attack step inside attackRange − 0.1; for example, a range of
                // 1 triggers at 0.9 units. This is checked only when IsCanMove passes, and that
                // call may itself start a destruction.
                if ((_player.transform.position - transform.position).magnitude < _attackRange - 0.1f)
                {
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                    _moveToPlayerOnRaft = false;
                    return;
                }
            }


            // Detour state machine. _isMoveZomb walks to the free place. On arrival the target
            // moves 0.4 units sideways, since cos(1.57)≈0 and sin(1.57)≈1 make it about ±0.4 on z.
            // _isMoveZomb2 walks there, and then the chase resumes.
            if (_isMoveZomb)
            {
                if (transform.position == _target)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        _target += new Vector3(0.4f * Mathf.Cos(1.57f), 0f,
                            0.4f * Mathf.Sin(1.57f));
                    }
                    else
                    {
                        _target += new Vector3(0.4f * Mathf.Cos(-1.57f), 0f,
                            0.4f * Mathf.Sin(-1.57f));
                    }

                    _isMoveZomb = false;
                    _isMoveZomb2 = true;
                }
                else
                {
                    MoveZomb();
                }
            }
            else if (_isMoveZomb2)
            {
                if (transform.position == _target)
                {
                    _isMoveZomb2 = false;
                }
                else
                {
                    Moving();
                }
            }
            else
            {
                // Chases the player's x and z but keeps the enemy's own height.
                _target = new Vector3(_player.transform.position.x, transform.position.y, _player.transform.position.z);
                Moving();
            }
        }

        private bool NotFoundationForZomb()
        {
            // Ground probe: a 0.4 radius sphere 0.5 below the position, limited to raft layers.
            var arr = Physics.OverlapSphere(transform.position + Vector3.down * 0.5f, 0.4f, _layerForAttack);
            return arr.Length == 0;
        }

        private void Moving()
        {
            if (IsCanMove())
            {
                MoveZomb();
            }
            else
            {
                // When FindFreePlace finds nothing, it returns the current position. The detour
                // flags are then left alone and the search runs again next frame.
                _target = FindFreePlace();
                if (_target != transform.position)
                {
                    _isMoveZomb2 = false;
                    _isMoveZomb = true;
                }
            }
        }

        private void MoveZomb()
        {
            // Worked example: speed 1 × _speed 2 × acceleration 1 × deltaTime 0.02 gives 0.04
            // units per frame. MoveTowards never overshoots, so the exact equality checks on
            // _target can succeed.
            var speed = _movementSpeed * _speed * Time.deltaTime * _acceleration;
            transform.position = Vector3.MoveTowards(transform.position, _target, speed);
            transform.LookAt(_target);
        }

        private bool IsCanMove()
        {
            var position = transform.position;
            // A 0.13 radius probe at the enemy's position, with no layer filter.
            var arr = Physics.OverlapSphere(position, 0.13f);
            if (arr.Length == 0)
            {
                Debug.Log("пусто");
                return true;
            }

            foreach (var coll in arr)
            {
                // Colliders on layers 10 or 18, or named "Water", are ignored. The first other
                // collider blocks movement, and the method returns false right after handling it.
                if (coll.gameObject.layer != 10 && coll.gameObject.layer != 18 && coll.gameObject.name != "Water")
                {
                    var constr = coll.GetComponent<ConstructionInstance>();
                    if (constr != null)
                    {
                        Debug.Log("obj="+constr.Uid);
                        // Only a construction that ContinueWalk refuses is destroyed. The enemy
                        // stops, plays action 3, turns toward it over 0.75 s and starts the
                        // _timeToDestroyObject timer.
                        if (!ContinueWalk(constr.Uid))
                        {
                            _moveToPlayerOnRaft = false;
                            StartAnimation(3, null);
                            _objectForDestroy = constr.Uid;
                            transform.DOLookAt(coll.transform.position, 0.75f);
                            _timerDestroyObject = Time.time + _timeToDestroyObject;
                        }
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only on the eighth check for the same uid. The first check adds a count of
        /// 0, and checks two to eight raise it to 7. The entry is then removed, so counting starts
        /// over.
        /// </summary>
        private bool ContinueWalk(string constr)
        {
            if (_constuctionsNotAllowWalk == null)
            {
                _constuctionsNotAllowWalk = new Dictionary<string, int>();
            }

            if (!_constuctionsNotAllowWalk.ContainsKey(constr))
            {
                _constuctionsNotAllowWalk.Add(constr, 0);
                return true;
            }

            _constuctionsNotAllowWalk[constr]++;
            if (_constuctionsNotAllowWalk[constr] >= 7)
            {
                _constuctionsNotAllowWalk.Remove(constr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tests the 10 directions at radius 0.5 from 0.3 above the feet, choosing at random up to
        /// 50 times. It accepts the first direction whose 0.4 unit raycast hits nothing and returns
        /// that point at the current height. If none is clear, it returns the current position.
        /// </summary>
        private Vector3 FindFreePlace()
        {
            var position = transform.position + Vector3.up * 0.3f;
            var points = GetPoints(0.5f);
            // Kept only for OnDrawGizmos.
            _points = points;

            for (int i = 0; i < points.Length * 5; i++)
            {
                var index = Random.Range(0, points.Length);
                var point = points[index] + position;

                if (!Physics.Raycast(position, points[index], 0.4f))
                {
                    return new Vector3(point.x, transform.position.y, point.z);
                }
            }

            Debug.Log("нужно рушить, идти некуда");
            return transform.position;
        }

        private Vector3[] _points;

        private void OnDrawGizmos()
        {
            if (_points == null || _points.Length == 0)
                return;

            for (var i = 0; i < _points.Length; i++)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere(_points[i] + transform.position, 0.25f);
                Gizmos.color = Color.green;
                var point = i != _points.Length - 1 ? _points[i + 1] : _points[0];
                Gizmos.DrawLine(_points[i], point);
            }
        }

        /// <summary>
        /// Returns offsets evenly spaced on a horizontal circle. With 10 points each step is 2π/10
        /// rad, or 36°.
        /// </summary>
        private Vector3[] GetPoints(float radius)
        {
            var pCount = 10;
            var points = new Vector3[pCount];
            var rad = (Mathf.PI * 2) / points.Length;
            for (var i = 0; i < points.Length; i++)
            {
                var rotat = rad * i;
                points[i] = new Vector3(Mathf.Cos(rotat) * radius, 0, Mathf.Sin(rotat) * radius);
            }

            return points;
        }

        private void RaftAttack()
        {
            var speed = _speed * Time.deltaTime * _acceleration;
            // Keeps the swim target at or below y −0.35.
            if (_target.y > -0.35f)
            {
                _target = new Vector3(_target.x, -0.35f, _target.z);
            }

            transform.position = Vector3.MoveTowards(transform.position, _target, speed);
            transform.LookAt(_target);

            if (_onePerSecond < Time.time)
            {
                // Once per second, finding more than one Enemy-layer collider near a point 0.5
                // below sends the enemy on a detour. It goes 2.5–4.5 units toward −x and 2.5–5.5
                // units toward +z or −z, at random, at y −0.5. Action 5 is reset to −1.
                var enemyes = Physics.OverlapSphere(transform.position + Vector3.down * 0.5f, 0.8f,
                    LayerMask.GetMask("Enemy"));
                if (enemyes.Length > 1)
                {
                    _tempSwim = true;
                    if (Random.Range(0, 2) == 0)
                        _target = transform.position + Vector3.left * Random.Range(2.5f, 4.5f) +
                                  Vector3.back * Random.Range(-5.5f, -2.5f);
                    else
                        _target = transform.position + Vector3.left * Random.Range(2.5f, 4.5f) +
                                  Vector3.back * Random.Range(2.5f, 5.5f);

                    _target = new Vector3(_target.x, -0.5f, _target.z);

                    if (GetAnimator().GetInteger("Action") == 5)
                    {
                        GetAnimator().SetInteger("Action", -1);
                    }
                }

                _onePerSecond = Time.time + 1;
            }

            if (_tempSwim)
            {
                // Within 0.1 of the detour point, it aims again at the nearest raft piece. The
                // +0.5 lift is clamped back to −0.35 on the next frame.
                if ((transform.position - _target).magnitude < 0.1f)
                {
                    _target = GetNearObject() + Vector3.up * 0.5f;
                    _tempSwim = false;
                }
            }

            // Touching any raft piece within _distanceForDetectRaft ends the swim. Reaching the
            // exact target also ends it.
            var arr = Physics.OverlapSphere(transform.position, _distanceForDetectRaft, _layerForAttack);
            if (arr.Length > 0)
            {
                Debug.Log("EndSwim");
                OnEndMove();
                return;
            }
            else if (transform.position == _target)
            {
                OnEndMove();
            }
        }

        private void OnEndMove()
        {
            _moveToPlayer = false;

            // Turns toward a point 0.3 above the target over 0.5 s and fires Done at once, without
            // waiting for the turn.
            transform.DOLookAt(_target + Vector3.up * 0.3f, 0.5f);


            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        /// <summary>
        /// Searches raft pieces within 200 units whose y is exactly 0 and sorts them by distance.
        /// It prefers the nearest ConstructionInstance that BuilderHelper reports as having no
        /// wall; otherwise it takes the nearest piece. The result is at y −0.15, or negative
        /// infinity when none is found.
        /// </summary>
        public Vector3 GetNearObject()
        {
            var objects = Physics.OverlapSphere(transform.position, 200, _layerForAttack);

            if (objects.Length <= 0)
            {
                Debug.Log("[SwimmerMove] Error find object for attack");
                return Vector3.negativeInfinity;
            }

            var listObjects = objects.ToList().FindAll(f => f.transform.position.y == 0);

            if (listObjects == null || listObjects.Count == 0)
            {
                return Vector3.negativeInfinity;
            }

            var orderedObjects = listObjects.OrderBy(f =>
                Vector3.Distance(f.transform.position, transform.position));
            var obj = orderedObjects.FirstOrDefault();
            foreach (var o in orderedObjects)
            {
                var construct = o.GetComponent<ConstructionInstance>();
                if (construct != null)
                {
                    if (!_builderHelper.HasWall(o.transform.position))
                    {
                        obj = o;
                        break;
                    }
                }
            }

            if (obj != null)
            {
                var position = new Vector3(obj.transform.position.x, -0.15f, obj.transform.position.z);
                return position;
            }
            else
            {
                return Vector3.negativeInfinity;
            }
        }


        /// <summary>
        /// Invokes the callback stored by the last StartAnimation call, if there is one.
        /// </summary>
        public void EndJump()
        {
            Debug.Log("END JUMP!!!!!!!!!!!!!!!!!");
            _endAnimation?.Invoke();
        }

        public void PlayJumpWater()
        {
            if (_jumpSound != null)
            {
                PlaySound(_jumpSound);
            }
        }
    }
}
