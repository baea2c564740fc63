/*
 * Drives one shark enemy in three modes. In patrol, DOTween tweens chain through NextPoint. In a
 * player chase, Update steps the shark each frame while the player stays at or below y 0. In a
 * construction attack, it follows a path built by MapShark, node by node through _currentNode.
 * Each outcome is reported through _enemyActionDone with the uid and a TypeEndAction. Idle must
 * run first, because it fetches the waypoints and animator that the other modes use. Pause only
 * gates Update and does not touch tweens already running.
 */
using System.Collections.Generic;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Quests;
using Survival.Ai.Interfaces;
using Survival.Ai.SearchPath;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Builder = Construct.Controllers.Builder;

namespace Survival.Ai.EnemyShark
{
    public class SharkMove : MonoBehaviour,
        IEnemyMove, 
        IEnemyAct
    {
        [SerializeField] private float _normalDeep;
        [SerializeField] private LayerMask _layerForAttack;
        [Inject] private Builder _builder;
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private Views.Movement _player;
        
        private Other.Waypoints _patrolWayPoints;
        private Animator _animator;
        
        /// <summary>
        /// Index into _path of the node being approached; -1 means no node has been taken yet.
        /// </summary>
        private int _currentNode = -1;
        private Vector3 _nextPoint;

        private bool _patrol;
        private bool _moveToAttack;
        private bool _moveToPlayer;
        
        private float _speed;
        /// <summary>
        /// Current depth below the patrol points. It is raised to 1.4 times _normalDeep while an
        /// obstacle is near.
        /// </summary>
        private float _deep;
        private float _acceleration;

        private Vector3? _target;
        private GameObject _targerBuilding;
        private bool _newPlayer;
        /// <summary>
        /// _needDeep is true while the dive tween runs, and _actRotation while a look tween after a
        /// move is pending; either one stops obstacle checks.
        /// </summary>
        private bool _needDeep;
        private bool _actRotation;
        
        private string _uid;
        private bool _isPause;
        /// <summary>
        /// Frame counter that limits the obstacle check to every sixth call.
        /// </summary>
        private int _missFrames;

        private List<Vector3> _path;

        private bool _knowAboutTutorialDone;

        private bool isGoal()
        {
            return _currentNode == _path.Count - 1;
        }

        /// <summary>
        /// Advances to the next node. At the end it removes the goal and steps back one: with three
        /// nodes and _currentNode 2, index 2 is dropped, _currentNode becomes 1 and null is
        /// returned.
        /// </summary>
        private Vector3? GetNode()
        {
            if (_path == null || _path.Count == 0) return null;
            
            if (_path.Count - 1 <= _currentNode)    // return null pointer if it's end
            {
                if (_path.Count - 1 == _currentNode) _path.RemoveAt(_currentNode);  // delete goal
                _currentNode--; 
                return null;
            }
            _currentNode++;
            Vector3 result = _path[_currentNode];
            return result;
        }

        /// <summary>
        /// Pops nodes backwards for the trip out after an attack. With remaining [a, b] and
        /// _currentNode 1 it yields b, then a, then null once _currentNode is -1, and NextPoint
        /// then falls back to waypoints.
        /// </summary>
        private Vector3? ReturnNode()
        {
            if (_path == null || _path.Count == 0 || _currentNode >= _path.Count) return null;
            
            if (_currentNode < 0)
            {
                return null;
            }
            Vector3 result = _path[_currentNode];
            _path.RemoveAt(_currentNode);
            _currentNode--;
            return result;
        }

        public void Idle(params string[] parameters)
        {
            // The first parameter is the speed and must parse as an integer, or int.Parse throws.
            CheckParameters(parameters);

            transform.DOKill();
            _moveToAttack = false;
            _moveToPlayer = false;
            _deep = _normalDeep;

            // Runs only on the first call: fetches components, places the shark offset from
            // waypoint 0 and turns it to face waypoint 1.
            if (_patrolWayPoints == null)
            {
                _patrolWayPoints = GetComponent<Other.Waypoints>();
                _animator = GetComponent<Animator>();

                transform.position = _patrolWayPoints.GetPoint(0) + (new Vector3(-16f, -3, -16f));
                transform.LookAt(_patrolWayPoints.GetPoint(1));
                Listen();
            }
            
            _animator.SetBool("Attack", false);
            
            _patrol = true;
            NextPoint();
        }

        private void CheckParameters(string[] parameters)
        {
            _speed = int.Parse(parameters[0]);
            _newPlayer = false;
        }

        public void StartAnimation(string uid, System.Action endAnimation = null)
        {
        }
        
        public GameObject MoveToNearObject(float acceleration, System.Action endMove)
        {
            try
            {
                if (gameObject == null || transform == null) return ResetAtack();

                // magnitude here is the distance from the world origin. A shark inside the
                // waypoint radius minus 0.2 does not start a construction attack.
                if (transform.position.magnitude < _patrolWayPoints.GetRadius() - 0.2)
                    return ResetAtack();
            
                _target = GetNearObject();
            
                if(_target==null)
                    return ResetAtack();

                _patrol = false;
                transform.DOKill();
                _acceleration = acceleration;
                _moveToPlayer = false;
                _moveToAttack = true;
                // Returns the targeted building; Update and RaftAttack carry out the movement.
                return _targerBuilding;
            }
            catch (System.NullReferenceException e)
            {
                _moveToAttack = false;
                Debug.LogError($"Error {e.Message}");
            }

            return ResetAtack();
        }

        private GameObject ResetAtack()
        {
            _enemyActionDone.Fire(_uid, TypeEndAction.Fail);
            return null;
        }

        public void MoveTo(float acceleration, System.Action startAttack=null)
        {
            _patrol = false;
            _moveToAttack = false;
            _actRotation = false;
            // Only a starting value: PlayerAttack replaces it with the player's position every
            // frame.
            _target = _player.transform.position;


            transform.DOKill();
            _acceleration = acceleration;
            _moveToPlayer = true;
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        private void Update()
        {
            if (_isPause) return;

            // Order matters: the chase returns early, so the underwater-player check below runs
            // only in patrol or construction mode.
            if(_patrol || _moveToPlayer) CheckObjectsBeforeUs();
            
            if (_moveToPlayer)
            {
                PlayerAttack();
                return;
            }
            
            if (_moveToAttack)
            {
                RaftAttack();
            }
            
            
            if (_patrol || _moveToAttack)
            {
                // This block changes no state, so AddAction is fired on each frame the condition
                // holds.
                if (_player.transform.position.y <= 0 && !_newPlayer)
                {
                    _enemyActionDone.Fire(_uid,
                        TypeEndAction.AddAction);
                }
            }
        }

        private void ChangeAngleForLimit()
        {
            if (transform.eulerAngles.x < -45)
            {
                transform.eulerAngles = new Vector3(-45f, transform.eulerAngles.y, transform.eulerAngles.z);
            }

            if (transform.eulerAngles.x < 315f)
            {
                transform.eulerAngles = new Vector3(315f, transform.eulerAngles.y, transform.eulerAngles.z);
            }
        }
        
        private void CheckObjectsBeforeUs()
        {
            if(_needDeep || _actRotation) return;
            _missFrames++;

            // The sphere test runs on the sixth call and then on every sixth call after that.
            if (_missFrames < 6) return;

            _missFrames = 0;
            LayerMask mask = LayerMask.GetMask($"Foundation", "Item");
            bool impact = Physics.CheckSphere(transform.position, 1.5f, mask);

            if (impact)
            {
                // The equality test keeps the depth from compounding: 2 becomes 2.8 once, not 3.92
                // on the next hit.
                if (_deep == _normalDeep)
                {
                    _deep *= 1.4f;

                    transform.DOLookAt(_patrolWayPoints.GetCurrentPoint() + Vector3.down * _deep, 0.8f);
                    _needDeep = true;
                    // _needDeep holds off further checks until the 0.8 s dive finishes.
                    transform.DOMoveY(-_deep, 0.8f).OnComplete(() => { _needDeep = false; });
                }
            }
            else
            {
                // Leaving the obstacle restores normal depth, and the next patrol leg in NextPoint
                // uses it.
                _deep = _normalDeep;
            }
        }

        private void PlayerAttack()
        {
            if (_player.transform.position.y > 0)
            {
                _moveToPlayer = false;
                _enemyActionDone.Fire(_uid,
                    TypeEndAction.Fail);
                return;

            }
            
            Vector3 target = _player.transform.position;
            // Units per frame: speed 4, acceleration 1.5 and 0.02 s per frame give 0.12.
            float speed = _speed * Time.deltaTime * _acceleration;
            transform.position = Vector3.MoveTowards(transform.position, target, speed);
            transform.LookAt(target);
            float magnitude =(transform.position - target).magnitude;

            // Within 1.6 units the chase ends with Done, and the shark tilts to look slightly
            // above the player.
            if (magnitude <= 1.6f)
            {
                _moveToPlayer = false;
                transform.DOLookAt(target + Vector3.up * 0.7f, 0.5f);
                _enemyActionDone.Fire(_uid,
                    TypeEndAction.Done);
            }
            _target = target;
        }
        
        private void RaftAttack()
        {
            if (_target == null) return;
            float speed = _speed * Time.deltaTime * _acceleration;
            transform.position = Vector3.MoveTowards(transform.position, _target.Value, speed);
            transform.LookAt(_target.Value);

            float minMagnitude = 0.2f;
            
            if (isGoal())
            {
                minMagnitude = 0.6f;
            }

            // sqrMagnitude is compared, so the thresholds are squared: about 0.45 units for middle
            // nodes and about 0.77 for the goal.
            if ((transform.position - _target.Value).sqrMagnitude > minMagnitude)  return;

            // GetNode returns null after the goal, and _target still holds the goal position for
            // OnEndMove.
            Vector3? node = GetNode();
            if (node != null)
            {
                _target = node.Value;
                return;
            }

            OnEndMove();
        }

        private void OnEndMove()
        {
            if (_target == null) return;
            
            _moveToAttack = false;
            // Stays true until MoveTo or Stop clears it, or a later patrol rotation completes in
            // OnEndRotation, so obstacle checks are held off until then.
            _actRotation = true;
            transform.DOLookAt(_target.Value + Vector3.up * 0.1f, 0.5f);
            _enemyActionDone.Fire(_uid,
                TypeEndAction.Done);
        }
        
        private Vector3? GetNearObject()
        {
            try
            {
                _targerBuilding = null;
                
                if (gameObject == null || transform == null) return null;

                List<ConstructionInstance> constructions = _builder.GetConstructions();
                MapShark mapShark = new MapShark(constructions, transform.position);
                // The path holds world positions. Resetting _currentNode to -1 makes the GetNode
                // call below return its first point, or null for an empty path.
                _path = mapShark.GetRealPath();
                _currentNode = -1;
                _targerBuilding = mapShark.Goal;

                return GetNode();
            }
            catch (System.NullReferenceException e)
            {
                Debug.LogError($"Null in [SharkMove].GetNearObject!!! {e.Message}");
            }

            return null;
        }

        private void NextPoint()
        {
            if (!_patrol) return;
            
            // True only while the flag is false and the tutorial is done: the first patrol step
            // after that fires Fail once and stops the chain.
            if (!_knowAboutTutorialDone && _knowAboutTutorialDone != EventQuestStarter.TutorialDone)
            {
                _knowAboutTutorialDone = true;
                _enemyActionDone.Fire(_uid,
                    TypeEndAction.Fail);
                return;
            }

            Vector3? node = ReturnNode();
            
            // Nodes left over from a construction attack are retraced before waypoint patrol
            // resumes.
            _nextPoint = node != null ? node.Value : _patrolWayPoints.GetNextPoint();

            _nextPoint += Vector3.down * _deep;

            float time = GetTime(_nextPoint);
            transform.DOLookAt(_nextPoint, 2).OnComplete(OnEndRotation);
            // Completion calls NextPoint again, which keeps the patrol going until _patrol is
            // cleared or the tweens are killed.
            transform.DOMove(_nextPoint, time).SetEase(Ease.Linear).OnComplete(NextPoint);
            _patrolWayPoints.SetSizeArea(_builder.GetRecommenedDistance());
        }

        private void OnEndRotation()
        {
            _actRotation = false;
        }

        private float GetTime(Vector3 endPoint)
        {
            float magnitude = (endPoint - transform.position).magnitude;
            
            // Far legs move at double speed: with speed 10, 100 units take 10 s and 200 units also
            // take 10 s.
            return magnitude <= 150 
                ? magnitude / _speed
                : magnitude / (_speed * 2);
        }

        public void Stop()
        {
            _moveToAttack = false;
            _moveToPlayer = false;
            _actRotation = false;
            transform.DOKill();
            // All mode flags end up cleared, so Update does nothing afterwards.
            _animator.enabled = false;
            _patrol = false;
        }

        public void Pause()
        {
            if (_isPause) return;
            _isPause = true;
        }

        public void Resume()
        {
            if (!_isPause) return;
            _isPause = false;
        }

        public void Move(Vector3 point, float time)
        {
            
        }

        public void StartAnimation(int index, System.Action endAnimation)
        {
            // Only SharkAttackDeep is handled; any other index starts nothing and never calls
            // back.
            if (index == (int) TypeAnimation.SharkAttackDeep)
            {
                transform.DOMoveY(-0.5f, 0.75f);
                transform.DORotate(new Vector3(0f, 0f, 180f), 0.75f).OnComplete(OnEndAnimation);
            }
        }
        
        private void OnEndAnimation()
        {
            _enemyActionDone.Fire(_uid,
                TypeEndAction.Done);
        }

        public void Listen()
        {
            
        }

        public void Unlisten()
        {
            
        }

        private void OnDrawGizmos()
        {
            Show(0.1f);
        }

        private void Show(float size)
        {
            if (_path == null || _path.Count == 0) return;
            
            // Integer division spreads red across the nodes: 4 nodes give 63 per step, so the
            // values are 0, 63, 126 and 189.
            byte colorPerStep = (byte)(255 / _path.Count);
            for (var index = 0; index < _path.Count; index++)
            {
                Gizmos.color = new Color32((byte)(colorPerStep * index), 170, 170, 255);
                Gizmos.DrawSphere(_path[index], 0.1f);
            }

            foreach (Vector3 vector3 in _path)
            {
                Gizmos.color = new Color();
                Gizmos.DrawSphere(vector3, size);
            }
        }
    }
}
