/*
 * Controls a tutorial zombie that waits on the raft route, attacks the player and turns into loot.
 * Its step table runs 0 as idle until the raft arrives and the player looks at it, 1 and 2 as
 * animations while it moves closer, 3 as a repeating melee attack, 4 as a death animation and 5 as
 * pickable loot. Each step moves on when EnemyActionDone reports Done for this enemy. Vehicle
 * arrival signals pause and slow the raft, the look-at signal releases step 0, and OnDie jumps
 * straight to step 4.
 */
using System.Collections.Generic;
using DG.Tweening;
using Survival.Ai.Enemy;
using static Survival.Ai.Vehicles.VehiclesSpawingManager;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    public class ManagerZombie : BaseEnemyManager
    {
        [Inject] private VehicleDestroy _vehicleDestroy;
        [Inject] private VehiclePause _vehiclePause;
        [Inject] private VehicleManagement _vehicleManagement;
        [Inject] private EventMessage _eventMessage;
        [Inject] private PlayerLookAt _lookAt;
        
        private bool _isArrived;

        public override void ActionStart()
        {
            // The table is built on first use, so OnActionDone can only advance after the first
            // ActionStart.
            if (_sequence == null)
            {
                GenerateLogic();
            }
            switch (_markerForSequence)
            {
                case 0:
                    _eventMessage.Fire("Tutorial06.02", EventMessageType.Start);
                    // Step 0 ends only through OnLookAt, not through an animation callback.
                    _move.Idle();
                    break;
                
                case 1:
                    _move.StartAnimation(1, OnEndAnimation);
                    break;
                case 2:
                    _move.StartAnimation(2, OnEndAnimation);
                    // Step 2 both plays its animation and starts moving.
                    _move.MoveTo(4);
                    break;
                case 3:
                    _eventMessage.Fire("Tutorial06.03", EventMessageType.Start);
                    Debug.Log("Attack is beginning");
                    _damageable.DestroyEnemyMarker();
                    _damageable.CreateEnemyMarker(true);
                    _move.StartAnimation(3, OnEndAnimation);
                    // Model values are passed as strings; ZombieAttack reads the first three in
                    // this order as range, damage and attack rate.
                    _attack.MeleeAttack(_model.AttackRange.ToString(),
                        ScoreDamage().ToString(),
                        _model.AttackSpeed.ToString(),
                        _model.MarkerIcon);
                    break;
                case 4:
                    _damageable.DestroyEnemyMarker();
                    // Step 4 stops the attack component before the death animation, so no further
                    // hits land.
                    _attack.Stop();
                    _move.StartAnimation(4, OnEndAnimation);
                    break;
                case 5:
                    _eventMessage.Fire("Tutorial06.04", EventMessageType.Start);
                    // Step 5 is final: no Step has Id 5, so later Done signals for this enemy are
                    // ignored.
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
            }
        }
        
        private void OnLookAt(Vector3 position, float time)
        {
            Debug.Log("marker=" + _markerForSequence);
            // Acts only while waiting in step 0 after the raft has arrived, then unsubscribes so
            // that it fires once.
            if (_markerForSequence != 0 || !_isArrived) return;
            // Done is delayed by one second, and step 0's Done transition leads to step 1.
            DOVirtual.DelayedCall(1.0f, () => { _actionDone.Fire(GetUid, TypeEndAction.Done); });
            _vehiclePause.Fire("Raft", 6);
            _lookAt.Unlisten(OnLookAt);
        }
        
        public override void StartEnemy()
        {
            base.StartEnemy();
            // Subscribes after the base start, so step 0 is already active when look-at signals
            // arrive.
            _lookAt.Listen(OnLookAt);
        }
        
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            var ch = _obj.GetComponent<CapsuleCollider>();
            if (ch != null)
            {
                ch.enabled = false;
            }
            _enemyDestroy.Fire(this);
        }

        /// <summary>
        /// Replaces the base death sequence: the object is neither destroyed nor turned into loot
        /// here. The marker is forced to 4 whatever step was running, so the death animation and
        /// then step 5 follow.
        /// </summary>
        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _attack.Unlisten();
            _actionDone.Fire(GetUid, TypeEndAction.Done);
            _addExpirience.Fire(GetModel.Exp);
            _markerForSequence = 4;
            ActionStart();
        }
        
        private void OnEndAnimation()
        {
            // Used as the end callback of the animated steps; the Done it fires advances the step
            // table.
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }
        
        protected override void OnVehicleMoved(string name, int point)
        {
            if (!name.Equals("Raft")) return;
            // Arrival at point 1 pauses the raft without limit, sends it a vehicle change and
            // marks the zombie as arrived, which OnLookAt requires.
            if (point == 1)
            {
                _vehiclePause.Fire("Raft", float.PositiveInfinity);
                _vehicleManagement.Fire("Raft", new VehicleChanges(0.4f, true));
                _isArrived = true;
                _damageable.CreateEnemyMarker(false);
            }

            if (point == 2)
            {
                // Point 2 removes the raft.
                _vehicleDestroy.Fire("Raft");
            }
        }

        private void GenerateLogic()
        {
            // Read as Step(id, done, fail, addAction): step 2 goes to 4 on AddAction, and step 3
            // loops back to itself on Done, so the zombie attacks again after each finished attack
            // until it dies or a Fail moves it to 4.
            _sequence = new List<Step>()
            {
                new Step(0, 1, 0),
                new Step(1, 2, 0),
                new Step(2, 3, 0, 4),
                new Step(3, 3, 4),
                new Step(4, 5, 0)
            };
        }
    }
}
