/*
 * Runs a swimmer enemy's scripted steps: ActionStart performs the behaviour for the current
 * _markerForSequence and reports completion through _actionDone under the enemy's uid. Most steps
 * report Done from OnEndAnimation when the mover calls back. Step 0 instead waits until
 * OnVehicleMoved sees the BigRaft reach the randomly chosen point. OnVehicleMoved also sends the
 * BigRaft its changes at points 1, 5, 6 and 7 regardless of the current step.
 */
using DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI;
using Survival.Ai.Vehicles;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerOnRaft
{
    public class ManagerSwimmerOnRaft : BaseEnemyManager
    {
        [Inject] private VehicleDestroy     _vehicleDestroy;
        [Inject] private VehiclePause       _vehiclePause;
        [Inject] private VehicleManagement _vehicleManagement;
        
        /// <summary>
        /// Chosen in step 0 from 2, 3 or 4, because the int Random.Range excludes its maximum, so
        /// it never equals points 1, 5, 6 or 7.
        /// </summary>
        private int _randomPointToJump;
        
        public override void ActionStart()
        {
            // The step list is built on the first call only.
            if (_sequence == null)
                GenerateLogic();

            switch (_markerForSequence)
            {
                case 0:
                    _randomPointToJump = Random.Range(2, 5);
                    // Step 0 reports nothing itself; its Done comes from OnVehicleMoved.
                    _damageable.CreateEnemyMarker(false);
                    break;
                case 1:
                    _move.StartAnimation(6, OnEndAnimation);
                    // Starts the approach with acceleration 4 and passes no end callback, so
                    // completion relies on OnEndAnimation.
                    _move.MoveToNearObject(4f, null);
                    break;
                case 2:
                    _move.StartAnimation(2, OnEndAnimation);
                    _move.MoveToNearObject(4f, null);
                    break;
                case 3:
                    Debug.Log("Attack is beginning");
                    _attack.StartTimerForNextAttack();
                    _move.StartAnimation(3, OnEndAnimation);
                    // The attack settings and computed damage are passed as strings.
                    _attack.MeleeAttack(_model.AttackRange.ToString(), ScoreDamage().ToString(),
                        _model.AttackSpeed.ToString(), _model.MarkerIcon);
                    break;
                case 4:
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    _move.StartAnimation("Die", OnEndAnimation);
                    break;
                case 5:
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
                case 6:
                    _move.StartAnimation("Jump", OnEndAnimation);
                    break;
            }
        }
        
        /// <summary>
        /// Turns the body into a pickup by enabling the drop container, moving it to the
        /// DropContainer layer, disabling its capsule collider if present, and firing
        /// _enemyDestroy.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            
            var col = _obj.GetComponent<CapsuleCollider>();
            if (col != null)
                col.enabled = false;

            _enemyDestroy.Fire(this);
        }
        
        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _attack.Unlisten();
            // Fail is reported under the uid before the model's experience is granted.
            _actionDone.Fire(GetUid, TypeEndAction.Fail);
            _addExpirience.Fire(GetModel.Exp);
        }

        /// <summary>
        /// Only BigRaft movements matter, and each point check is independent of the others.
        /// </summary>
        protected override void OnVehicleMoved(string name, int point)
        {
            if (!name.Equals("BigRaft"))
                return;
            
            if (point == 1)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(0.25f));
            }
            if (point == _randomPointToJump)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(_obj));
                _vehiclePause.Fire("BigRaft", 6f);
                
                // Done fires only while still in step 0, so reaching the point in a later step
                // does not advance that step.
                if(_markerForSequence == 0)
                    _actionDone.Fire(GetUid, TypeEndAction.Done);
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
                // At point 7 the raft vehicle is destroyed.
                _vehicleDestroy.Fire("BigRaft");
            }
        }
        
        private void OnEndAnimation()
        {
            
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }

        private void GenerateLogic()
        {
            // The first number of each Step matches a case in ActionStart.
            _sequence = new System.Collections.Generic.List<Step>
            {
                new Step(0, 6),
                new Step(6, 2),
                new Step(2, 3, 0, 4),
                new Step(1, 3, 0),
                new Step(3, 3, 4, 1),
                new Step(4, 5, 0)
            };
        }
    }
}
