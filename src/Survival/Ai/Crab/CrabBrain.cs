/*
 * Wires a crab's components and switches it from wandering to chasing and attacking on the first
 * hit. The constructor builds an AnimatorManager and initializes the Mortal, Mover, WalkerRandom,
 * Persecutor and MeleeAttacker with this object as their controller, leaving the attacker
 * disabled. The brain relays pause to the mover, animator and attacker, and passes movement state
 * to the animator. Through CheckMoveActity it pauses the mover during attack and hit animations.
 */
using Survival.Ai.Components;
using Survival.Ai.Components.Behaviour;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Crab
{
    public class CrabBrain : IEnemyController, INavigatorController
    {
        private GameObject _gameObject;                
        private AnimatorManager _animator;
        private IMortal _mortal;
        private IMover _mover;        
        private WalkerRandom _walker;
        private Persecutor _persecutor;
        private IAttacker _attackerBase;
        private int _stateAnimator;
        private bool _pause;
        private bool _inMove;
        private Vector3 _point;

        public bool Alive { get; private set; }

        public CrabBrain(GameObject crab, EnemyModel model)
        {
            Alive = true;
            
            _gameObject = crab;
            
            // Created first because the Mortal and the attacker take it in their Initialize calls.
            _animator = new AnimatorManager(crab);

            _mortal = crab.GetComponent<IMortal>();
            _mortal.Initialize(_animator, model.MaxHP);

            _mover = crab.GetComponent<IMover>();
            _mover.Initialize(this, model.MovementSpeed);            

            _walker = crab.GetComponent<WalkerRandom>();
            _walker.Initialize(this, model.WalkRadius, model.WalkInterval);
            
            _persecutor = crab.GetComponent<Persecutor>();
            _persecutor.Initialize(this, 1f);

            _attackerBase = crab.GetComponent<MeleeAttacker>();
            _attackerBase.Initialize(this, _animator, model, 1f);
            // Attacking stays off until the crab has been hit.
            _attackerBase.SetEnable(false);
        }

        public bool Pause
        {
            set
            {
                _pause = value;
                _mover.Pause = _pause;
                _animator.Pause = _pause;
                _attackerBase.Pause = _pause;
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

        public Vector3 Point
        {
            set
            {
                _point = value;
                _mover.Point = _point;
            }
        }

        public bool Damage(float damage)
        {
            // An enabled walker marks the first hit; after that the switch is not repeated.
            if (_walker.enabled)
            {
                _walker.enabled = false;
                // Targets the current position so the mover stops until the Persecutor sends a
                // point.
                Point = _gameObject.transform.position;
                _persecutor.enabled = true;
                _attackerBase.SetEnable(true);
                _animator.Alarm = true;
            }
            // Mortal returns true when health is at or below zero, so Alive turns false and
            // movement and attacks stop.
            Alive = !_mortal.Damage(damage);
            _mover.Pause = !Alive;
            _attackerBase.SetEnable(Alive);
            return Alive == false;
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
            // Hash codes of the animator state are compared so that the mover pause changes only
            // when the state does.
            if (_stateAnimator == state.GetHashCode())
            {
                return;
            }
            _stateAnimator = state.GetHashCode();
            _mover.Pause = state.IsName("Attack") || state.IsName("Get hit");
        }
    }
}
