/*
 * Runs the commando enemy as a step machine keyed by _markerForSequence. Each ActionStart performs
 * the action for the current step through the mover, attacker and damageable parts. A step
 * finishes by firing _actionDone, either directly, through OnEndAnimation, or through
 * CommandoMove's own Done signals. The step table is built once, lazily, by GenerateLogic. Death
 * or damage force step 4, or a hit animation while alive.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommando
{
    public class ManagerCommando : BaseEnemyManager
    {
        public override void ActionStart()
        {
            if (_sequence == null)
                GenerateLogic();

            // A dead enemy at any step except the dying steps 4 and 5 is sent straight to step 4.
            if (_markerForSequence != 4 && _markerForSequence != 5 && _currentHp <= 0)
                _markerForSequence = 4;

            switch (_markerForSequence)
            {
                case 0:
                    _damageable.CreateEnemyMarker(false);
                    // Done is fired before Idle passes speed and range to the mover. Idle still
                    // runs in this same call.
                    _actionDone.Fire(GetUid, TypeEndAction.Done);
                    _move.Idle(_model.MovementSpeed.ToString(), _model.AttackRange.ToString());
                    break;
                case 1:
                    _move.StartAnimation("Swim", null);
                    // Swims with acceleration 4. CommandoMove fires Done on reaching the raft, or
                    // AddAction if it finds no raft piece.
                    _move.MoveToNearObject(4, null);
                    break;
                case 4:
                    _damageable.DestroyEnemyMarker();
                    _move.Stop();
                    _attack.Stop();
                    // Disables the capsule so the corpse no longer blocks or registers hits.
                    // Action is reset to −1 before the Die trigger.
                    var capsuleCollider = _obj.GetComponent<CapsuleCollider>();
                    if (capsuleCollider != null)
                    {
                        capsuleCollider.enabled = false;
                    }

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
                    // CommandoMove fires Done itself once the 1.25 s climb timer ends.
                    _move.StartAnimation("Climb", OnEndAnimation);
                    break;

                case 7:
                    _move.StartAnimation("Move", null);
                    // Walks on the raft. CommandoMove fires Done once the player is within attack
                    // range.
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
        /// Turns the corpse into a drop container on the DropContainer layer and signals
        /// _enemyDestroy.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _enemyDestroy.Fire(this);
        }

        /// <summary>
        /// Hides the health bar for good, grants experience, stops attack listening and enters the
        /// dying step.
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

        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            Debug.Log("dodamage");
            // The hit animation plays only while the enemy is still alive.
            if (_currentHp > 0)
            {
                _move.StartAnimation("GetDamage", null);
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
                new Step(0, 1, 1, 4),
                new Step(1, 6, 0, 1),
                new Step(3, 3, 4, 6),
                new Step(4, 5, 0),
                new Step(6, 7, 1, 1),
                new Step(7, 8, 1, 1),
                new Step(8, 7, 1, 1),
            };
        }
    }
}
