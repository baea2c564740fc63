/*
 * Runs a zombie soldier as a step machine that idles (0), moves (1), attacks (2), dies (3) and
 * becomes a drop container (4). Its choices depend on whether the player is swimming, which it
 * learns from the Swimming signal subscribed in GenerateLogic. DoAction1 ends a step with Done and
 * DoAction2 with Fail. OnPlayerSwimming fires these, or AddAction, depending on the current step.
 * GenerateLogic and DoAction1 are virtual so subclasses can change the table and completion.
 */
using System.Collections.Generic;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class ManagerZombieSoldier : BaseEnemyManager
    {
        [Inject] protected Swimming _swimmingSignal;
        private bool _isDie;
        protected bool _playerInWater;


        public override void ActionStart()
        {
            if (_sequence == null)
                GenerateLogic();
            // Nothing runs once the enemy's object is gone.
            if (GetObject == null)
                return;
            Debug.Log("marker=" + _markerForSequence);
            switch (_markerForSequence)
            {
                case 0:
                    _move.StartAnimation("Idle", DoAction1);
                    // The mover also receives whether the player is currently in water.
                    _move.Idle(_model.MovementSpeed.ToString(), _model.AttackRange.ToString(),
                        _playerInWater.ToString());
                    break;
                case 1:
                    _move.StartAnimation("Move", DoAction1);
                    // The move animation's callback reports Done, and the MoveTo callback reports
                    // Fail.
                    _move.MoveTo(1, DoAction2);
                    break;
                case 2:
                    _attack.StartAnimation("Attack", DoAction1);
                    _attack.MeleeAttack(_model.AttackRange.ToString(),
                        _model.AttackSpeed.ToString(),
                        ScoreDamage().ToString());
                    break;
                case 3:
                    _move.Stop();
                    _attack.Stop();
                    _damageable.DestroyEnemyMarker();
                    // Plays the death animation with a 0.75 value and fires Done when it finishes,
                    // which moves on to step 4.
                    _damageable.StartDieAnimation("Die", 0.75f, DoAction1);
                    break;
                case 4:
                    MakeDropContainer();
                    _damageable.CreateMarkerForPickUp();
                    break;
            }
        }

        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            _move.StartAnimation("GetDamage", null);
            // A hit while idle skips straight to the attack step.
            if (_markerForSequence == 0)
            {
                _markerForSequence = 2;
                ActionStart();
            }
        }

        protected override void OnDie()
        {
            // Guarded so that death handling, experience and the death step run only once.
            if (_isDie)
                return;
            _isDie = true;

            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _attack.Unlisten();
            // Unsubscribes only when the signal reports a handler.
            if (_swimmingSignal.HasHandler)
                _swimmingSignal.Unlisten(OnPlayerSwimming);
            _addExpirience.Fire(GetModel.Exp);
            _markerForSequence = 3;
            ActionStart();
        }

        protected void DoAction2()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Fail);
        }

        protected virtual void DoAction1()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }

        protected void OnPlayerSwimming(bool swimming)
        {
            _playerInWater = swimming;
            // Step 0: leaving the water fires AddAction. Step 1: entering the water ends the move
            // with Done. Step 5: entering the water fires Fail.
            switch (_markerForSequence)
            {
                case 0:
                    if (!_playerInWater)
                        _actionDone.Fire(GetUid, TypeEndAction.AddAction);
                    break;
                case 1:
                    if (_playerInWater)
                        DoAction1();
                    break;
                case 5:
                    if (_playerInWater) DoAction2();
                    break;
            }
        }

        /// <summary>
        /// Runs only while _sequence is null, so the marker and the signal subscription are created
        /// once.
        /// </summary>
        protected virtual void GenerateLogic()
        {
            _damageable.CreateEnemyMarker(false);
            _swimmingSignal.Listen(OnPlayerSwimming);
            _sequence = new List<Step>
            {
                new Step(0, 1, 0, 0),
                new Step(1, 0, 2),
                new Step(2, 1, 1),
                new Step(3, 4, 0),
                new Step(4, -1, -1, -1)
            };
        }
    }
}
