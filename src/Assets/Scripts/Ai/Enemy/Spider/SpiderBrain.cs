/*
 * Drives a melee spider through components on its GameObject. The constructor wires health,
 * movement, the locator and the melee attack, starting with the mover paused, the locator running
 * and the attacker off. The locator reports through Locate and LocateTarget, and the mover reports
 * through InMove and CheckMoveActity. Locate and CheckMoveActity both write the mover's pause
 * flag, so whichever runs last decides whether the spider moves.
 */
using Survival.Ai.Components;
using Survival.Ai.Components.Behaviour;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Spider
{
    public class SpiderBrain :
        IEnemyController,
        IMoveController,
        ILocatorController,
        IAlive,
        IPause,
        IDamage,
        IDestroy
    {
        private GameObject _gameObject;
        private AnimatorManager _animator;
        private IMortal _mortal;
        private IMover _mover;
        private ILocator _locator;
        private IAttacker _attacker;
        private int _stateAnimator;

        private bool _pause;

        private bool _inMove;
        private bool _locate;

        public SpiderBrain(GameObject spider, EnemyModel model)
        {
            Alive = true;
            
            _gameObject = spider;
            _animator = new AnimatorManager(spider);
            
            _mortal = spider.GetComponent<IMortal>();
            _mortal.Initialize(_animator, model.MaxHP);

            _mover = spider.GetComponent<IMover>();
            _mover.Initialize(this, model.MovementSpeed);
            _mover.Pause = true;
            
            _locator = spider.GetComponent<ILocator>();
            _locator.InitializeLocator(this, model.PlayerDetectionRadius);
            _locator.Pause = false;
            
            _attacker = spider.GetComponent<MeleeAttacker>();
            _attacker.Initialize(this, _animator, model, 1);
            _attacker.SetEnable(false);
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
                // Equals calls the implementing object's override, so a destroyed Unity component
                // compares equal to null here. A plain null check on the interface would miss
                // that.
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
                // Repeated reports of the same state are ignored, so the attacker and the alarm
                // animation only toggle when the state changes.
                if (_locate == value)
                {
                    return;
                }
                _locate = value;
                _attacker.SetEnable(_locate);
                _animator.Alarm = _locate;
                // While a target is located the mover is paused and the melee attacker acts.
                // Losing the target resumes movement.
                _mover.Pause = _locate;
            }
        }

        public Vector3 LocateTarget
        {
            set => _mover.Point = value;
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
            // Only a change of animator state is handled. The hash of the last state seen is
            // cached so repeated calls with the same state return early.
            if (_stateAnimator == state.GetHashCode())
            {
                return;
            }

            _stateAnimator = state.GetHashCode();
            
            // Movement stops in the Attack and Get hit states and resumes in any other state. This
            // overrides a pause set earlier by Locate or Damage.
            _mover.Pause = (state.IsName("Attack") || state.IsName("Get hit"));
            
        }
    }
}
