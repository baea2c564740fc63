/*
 * Runs a commando that starts on the "BigRaft" vehicle, using the same step machine as the plain
 * commando. Its table runs idle (0), jump (2), swim (1), climb (6), then alternates walk (7) and
 * melee (8); death goes 4 to 5. Step 0 does not finish by itself. OnVehicleMoved ends it when the
 * raft reaches a random point index: it sends the enemy object to the vehicle, pauses the raft for
 * 6 s and fires Done. The same handler sends other vehicle changes at points 1, 5 and 6 and
 * destroys the raft at point 7.
 */
using System.Collections.Generic;
using Survival.Ai.Vehicles;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommandoOnRaft
{
    public class ManagerCommandoOnRaft : BaseEnemyManager
    {
        [Inject] private VehicleDestroy _vehicleDestroy;
        [Inject] private VehiclePause _vehiclePause;
        [Inject] private VehicleManagement _vehicleManagement;

        /// <summary>
        /// Raft point at which the enemy jumps off, chosen in step 0.
        /// </summary>
        private int _randomPointToJump;

        public override void ActionStart()
        {
            if (_sequence == null)
                GenerateLogic();

            if (_markerForSequence != 4 && _markerForSequence != 5 && _currentHp <= 0)
                _markerForSequence = 4;

            switch (_markerForSequence)
            {
                case 0:
                    // Integer Random.Range excludes its upper bound, so the value is 2, 3 or 4.
                    _randomPointToJump = Random.Range(2, 5);
                    _damageable.CreateEnemyMarker(false);
                    _move.Idle(_model.MovementSpeed.ToString(), _model.AttackRange.ToString());
                    break;
                case 1:
                    _move.StartAnimation("Swim", null);
                    _move.MoveToNearObject(4, null);
                    break;
                case 2:
                    // OnEndAnimation is stored for EndJump, which fires Done and moves on to
                    // swimming.
                    _move.StartAnimation("Jump", OnEndAnimation);
                    break;
                case 4:
                    _damageable.DestroyEnemyMarker();
                    _move.Stop();
                    _attack.Stop();
                    _move.StartAnimation(-1, null);
                    _move.StartAnimation("Die", OnEndAnimation);
                    break;
                case 5:
                    _damageable.DrownShallowly();
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
                case 6:
                    // No callback: Done comes from CommandoMove's climb timer.
                    _move.StartAnimation("Climb", null);
                    break;

                case 7:
                    // The callback is stored in CommandoMove for EndJump. The range check there
                    // also fires Done.
                    _move.StartAnimation("Move", OnEndAnimation);
                    _move.MoveTo(1);
                    break;
                case 8:
                    _move.StartAnimation(3, OnEndAnimation);
                    _attack.MeleeAttack(_model.AttackRange.ToString(),
                        ScoreDamage().ToString(),
                        _model.AttackSpeed.ToString(),
                        "end");
                    break;
            }
        }

        /// <summary>
        /// Unlike the plain commando, step 4 here leaves the capsule on, so it is disabled at this
        /// point.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            var capsuleCollider = _obj.GetComponent<CapsuleCollider>();
            if (capsuleCollider != null)
            {
                capsuleCollider.enabled = false;
            }

            _enemyDestroy.Fire(this);
        }


        /// <summary>
        /// Hides the health bar for good, stops attack listening, grants experience and enters the
        /// dying step.
        /// </summary>
        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _attack.Unlisten();
            _addExpirience.Fire(GetModel.Exp);
            _markerForSequence = 4;
            ActionStart();
        }

        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            Debug.Log("dodamage");
            if (_currentHp > 0)
            {
                _move.StartAnimation("GetDamage", null);
            }
        }

        protected override void OnVehicleMoved(string name, int point)
        {
            // Only the "BigRaft" vehicle affects this enemy.
            if (!name.Equals("BigRaft"))
                return;


            if (point == 1)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(0.25f));
            }


            if (point == _randomPointToJump)
            {
                // Sends the enemy object in a VehicleChanges and pauses the raft for 6 s.
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(_obj));
                _vehiclePause.Fire("BigRaft", 6f);
                
                // Advances only if the enemy is still idle on the raft. A dead enemy, or one on a
                // later step, is not pushed forward.
                if (_markerForSequence == 0)
                {
                    _actionDone.Fire(GetUid, TypeEndAction.Done);
                }
            }

            if (point == 5)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(6f));
            }

            if (point == 6)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(100f));
            }

            if (point == 7)
            {
                // At point 7 the raft itself is destroyed.
                _vehicleDestroy.Fire("BigRaft");
            }
        }

        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }

        private void GenerateLogic()
        {
            _sequence = new List<Step>
            {
                new Step(0, 2, 1, 1),
                new Step(2, 1, 1, 1),
                new Step(1, 6, 1, 1),
                new Step(3, 3, 4, 6),

                new Step(4, 5, 4, 4),
                new Step(6, 7, 1, 1),
                new Step(7, 8, 1, 1),
                new Step(8, 7, 1, 1)
            };
        }
    }
}
