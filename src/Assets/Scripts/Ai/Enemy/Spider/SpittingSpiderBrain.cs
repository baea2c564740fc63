/*
 * Drives a ranged spitting spider through components on its GameObject. Unlike the melee brain, it
 * starts moving, wanders through WalkerRandom using the model's walk radius and interval, and
 * keeps its ranged attacker enabled from the start. When the locator reports a target, the spider
 * walks toward it, stops once inside spitting range and moves again when the target is lost. Only
 * Locate and the Pause setter unpause the mover here; Damage and CheckMoveActity can only pause
 * it.
 */
using UnityEngine;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Components;
using Survival.Ai.Components.Behaviour;
using Survival.Ai.Components.Interfaces;

namespace Survival.Ai.Spider
{
    public class SpittingSpiderBrain :
        IEnemyController,
        IMoveController,
        ILocatorController,
        INavigatorController,
        IAlive,
        IPause,
        IDamage,
        IDestroy
    {
        private GameObject _gameObject;
        private AnimatorManager _animator;
        private IMortal _mortal;
        private IMover _mover;
        private WalkerRandom _walker;
        private ILocator _locator;
        private IAttacker _attacker;
        private int _stateAnimator;

        private EnemyModel _model;
        private bool _pause;

        private bool _inMove;
        private bool _locate;
        private Vector3 _locateTarget;

        public SpittingSpiderBrain(GameObject spider, EnemyModel model)
        {
            _model = model;
            
            Alive = true;
            
            _gameObject = spider;
            _animator = new AnimatorManager(spider);
            
            _mortal = _gameObject.GetComponent<IMortal>();
            _mortal.Initialize(_animator, _model.MaxHP);

            _mover = _gameObject.GetComponent<IMover>();
            _mover.Initialize(this, _model.MovementSpeed);
            _mover.Pause = false;
            
            _walker = _gameObject.GetComponent<WalkerRandom>();
            _walker.Initialize(this, _model.WalkRadius, _model.WalkInterval);
            
            _locator = _gameObject.GetComponent<ILocator>();
            _locator.InitializeLocator(this, _model.PlayerDetectionRadius);
            _locator.Pause = false;
            
            _attacker = _gameObject.GetComponent<RangeAttacker>();
            _attacker.Initialize(this, _animator, _model, 1);
            _attacker.SetEnable(true);
        }

        public bool Alive { get; private set; }

        public bool Pause
        {
            set
            {
                _pause = value;
                _mover.Pause = _pause;
                _animator.Pause = _pause;
                _attacker.Pause = _pause;
                // Equals calls the implementation's override, so a destroyed Unity component
                // counts as null here.
                if (!_locator.Equals(null))
                {
                    _locator.Pause = _pause;
                }
            }
        }

        public bool InMove
        {
            set
            {
                _inMove = value;
                _animator.Move = _inMove;
            }
        }

        public bool Locate
        {
            set
            {
                if(value)
                {
                    // Squared distances are compared against the target stored by the last
                    // LocateTarget set. With RangeSpitting 5, a target 4 away gives 16 < 25 and
                    // pauses the mover, while one 6 away gives 36 and lets it move. This runs on
                    // every true report before the change check, so stopping follows the distance
                    // as it changes.
                    _mover.Pause = (_gameObject.transform.position - _locateTarget).sqrMagnitude < _model.RangeSpitting * _model.RangeSpitting;
                }
                if (_locate == value)
                {
                    return;
                }
                _locate = value;
                // Losing the target always resumes movement, whatever the range check last
                // decided.
                if(!_locate)
                {
                    _mover.Pause = false;
                }
            }
        }

        /// <summary>
        /// Sets the mover's destination without changing _locateTarget, so range checks keep using
        /// the located target.
        /// </summary>
        public Vector3 Point { set => _mover.Point = value; }
        public Vector3 LocateTarget
        {
            set
            {
                _locateTarget = value;
                _mover.Point = _locateTarget;
            }
        }

        public bool Damage(float damage)
        {
            _mover.Pause = true;
            Alive = !_mortal.Damage(damage);
            return !Alive;
        }

        public void Destroy()
        {
            _mortal.Destroy();
        }

        public void CheckMoveActity()
        {
            if (_pause)
            {
                return;
            }

            var state = _animator.GetState();
            if (_stateAnimator == state.GetHashCode())
            {
                return;
            }

            _stateAnimator = state.GetHashCode();

            // Unlike the melee brain, this never unpauses. After Attack or Get hit, the mover
            // stays paused until Locate or Pause changes it.
            if(state.IsName("Attack") || state.IsName("Get hit"))
            {
                _mover.Pause = true;
            }
        }
    }
}
