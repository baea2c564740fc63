/*
 * Sequences a swimming zombie. In idle and move it heads for a nearby object at acceleration 4.
 * The attack state sets up SwimmerAttack, death plays the die animation, and the last state turns
 * the body into a pickable drop container. Every animation end reports Done. The step table is
 * built lazily on the first ActionStart. OnDie jumps straight to the death state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI
{
public class ManagerSwimmer : BaseEnemyManager
    {
        public override void ActionStart()
        {
            if (_sequence == null)
            {
                GenerateLogic();
            }

            switch (_markerForSequence)
            {
                case 0: //Idle
                    _damageable.CreateEnemyMarker(false);
                    _move.StartAnimation(2, OnEndAnimation);
                    _move.MoveToNearObject(4, null);
                    break;
                case 1: //Move
                    _move.StartAnimation(6, OnEndAnimation);
                    _move.MoveToNearObject(4, null);
                    break;
                case 3: //Attack
                    Debug.Log("Attack is beginning");
                    // Re-arms the raft destruction timer before the attack begins.
                    _attack.StartTimerForNextAttack();
                    _move.StartAnimation("Attack", OnEndAnimation);
                    // Passes the range, damage and attack speed in the order
                    // SwimmerAttack.CheckParameters reads them. It reads only the first three
                    // values, so the marker icon is not parsed.
                    _attack.MeleeAttack(_model.AttackRange.ToString(), ScoreDamage().ToString(),
                        _model.AttackSpeed.ToString(), _model.MarkerIcon);
                    break;
                case 4://Destroy
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    var collider = _obj.GetComponent<CapsuleCollider>();
                    if (collider != null)
                    {
                        collider.enabled = false;
                    }
                    _move.StartAnimation("Die", OnEndAnimation);
                    break;
                case 5:
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
            }
        }

        /// <summary>
        /// Moving the object to the DropContainer layer makes it findable by layer-filtered
        /// OverlapSphere queries such as ZombieSoldierWalkingMove's.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _enemyDestroy.Fire(this);
        }

        /// <summary>
        /// Hides the health bar for good, awards experience, stops listening for attacks, and sets
        /// state 4 directly, calling ActionStart without going through the step table.
        /// </summary>
        protected override void OnDie()
        {
           _healthBar.Show(false);
           _healthBar.AvailableToShow = false;
           _damageable.OnDie();
           _addExpirience.Fire(GetModel.Exp);
           _attack.Unlisten();
           _markerForSequence = 4;
           ActionStart();
        }

        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }
        
        private void GenerateLogic()
        {
            _sequence = new List<Step>()
            { // Pos / Action ID / Succ / Unsucc
                new Step(0, 3, 0, 4),
                new Step(1, 3, 0),
                new Step(3, 3, 4, 1),
                new Step(4, 5, 0)
            };
        }
    }
}
