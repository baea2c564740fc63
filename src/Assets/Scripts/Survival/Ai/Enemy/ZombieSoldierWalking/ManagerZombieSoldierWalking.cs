/*
 * Sequences a walking soldier zombie through its states by _markerForSequence: idle, chase,
 * attack, death, drop container, and walking to a drop container. The first ActionStart runs
 * GenerateLogic, which subscribes to the end-timer and swimming signals, creates the enemy marker
 * and builds the step table. A 10-second game timer starts in idle and after every DoAction1. If
 * it expires while the zombie is idle, a Fail is reported for this enemy; in any other state it
 * restarts for 12 seconds.
 */
using System;
using System.Collections.Generic;
using Acme.Utils;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier;
using Installers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking
{
    public class ManagerZombieSoldierWalking : ManagerZombieSoldier
    {
        [Inject] private GameTimer _gameTimer;
        [Inject] private EndGameTimer _endTimer;

        private int _timerId;
        private bool _isListen;

        public override void ActionStart()
        {
            if (_sequence == null)
            {
                GenerateLogic();
            }

            if(GetObject == null)
                return;

            Debug.Log("marker=" + _markerForSequence);
            switch (_markerForSequence)
            {
                case 0: //Idle
                    // Stores the timer id so that EndTimer reacts only to this timer.
                    _timerId = _gameTimer.Start(10f, true);
                    _move.StartAnimation("Idle", DoAction1);
                    // Sends the speed, the attack range and the water flag as strings, in the
                    // order SoldierMove.Idle parses them.
                    _move.Idle(_model.MovementSpeed.ToString(), _model.AttackRange.ToString(), _playerInWater.ToString());
                    break;
                case 1: //Move
                    _move.StartAnimation("Move", DoAction1);
                    // Acceleration 1. DoAction2 is the callback SoldierMove runs when the player
                    // comes within attack distance.
                    _move.MoveTo(1, DoAction2);
                    break;
                case 2: //Attack
                    _attack.StartAnimation("Attack", DoAction1);
                    // Passes the range, attack speed and damage in the order
                    // SoldierAttack.MeleeAttack parses them.
                    _attack.MeleeAttack(_model.AttackRange.ToString(), _model.AttackSpeed.ToString(),
                        ScoreDamage().ToString());
                    break;
                case 3: //Death
                    // Unsubscribes first so that a pending timer cannot report a Fail for a dying
                    // enemy.
                    Unlisten();
                    _move.Stop();
                    _attack.Stop();     
                    _damageable.DestroyEnemyMarker();
                    _damageable.StartDieAnimation("Die", 0.75f, DoAction1);
                    break;
                case 4: //Make Drop Container
                    MakeDropContainer();
                    _damageable.CreateMarkerForPickUp();
                    break;
                case 5: //Move to boat
                    _move.StartAnimation("Move", DoAction1);
                    // Acceleration 0.4 is multiplied into the speed, so the zombie walks to the
                    // object slower than it chases.
                    _move.MoveToNearObject(0.4f, DoAction2);
                    break;
            }
        }
        
        /// <summary>
        /// Every finished animation restarts the 10-second timer and overwrites _timerId, so older
        /// timers are ignored.
        /// </summary>
        protected override void DoAction1()
        {
            base.DoAction1();
            _timerId = _gameTimer.Start(10f, true);
        }

        protected override void GenerateLogic()
        {
            Listen();
            _damageable.CreateEnemyMarker(false);
            _swimmingSignal.Listen(OnPlayerSwimming);
            _sequence = new List<Step>()
            { // Pos / Action ID / Succ / Unsucc
                new Step(0, 1, 5),
                new Step(1, 0, 2),
                new Step(2, 1, 1),
                new Step(3, 4, 0),
                new Step(4, -1, -1, -1),
                new Step(5, 1, 0)
            };
        }

        /// <summary>
        /// The _isListen guard keeps EndTimer from being subscribed twice.
        /// </summary>
        private void Listen()
        {
            if (_isListen)
                return;
            
            _endTimer.Listen(EndTimer);
            _isListen = true;
        }

        private void Unlisten()
        {
            if (!_isListen)
                return;
            
            _endTimer.Unlisten(EndTimer);
            _isListen = false;
        }

        /// <summary>
        /// Ignores stale timer ids. It unsubscribes when the object is gone, when this component is
        /// destroyed (Unity's null check) or when the active scene is not "Game".
        /// </summary>
        private void EndTimer(int timerId)
        {
            if (_timerId != timerId)
                return;

            if (_obj == null || this == null || SceneManager.GetActiveScene().name != "Game")
            {
                Unlisten();
                return;
            }

            // Only the idle state times out. Every other state restarts a 12-second timer.
            if (_markerForSequence != 0)
            {
                _timerId = _gameTimer.Start(12f, true);
                return;
            }
            
            _actionDone.Fire(GetUid, TypeEndAction.Fail);
        }
    }
}
