/*
 * Offers the island action when the caster finds an island barrier, and Act starts island
 * generation at that barrier's parent position. Check refuses while the player is on an island or
 * a shark attack is on.
 */
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Islands;
using Survival.Signals;
using Things.Enums;
using Things.Models;
using Acme.Gui.Signals;
using Survival.Controllers;
using UnityEngine;

namespace Survival.Activities
{
    public class Island : IActivityNonThing
    {
        private readonly LayerMask _mask = LayerMask.GetMask("IslandBarier");

        private readonly Caster _caster;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly MovementController _movementController;
        
        private bool _isCheck;

        private Transform _barier;
        private bool _isSharkAttack;

        private int _numStep;
        private float _distance;
        private int PASS_STEPS = 4;

        public Island(Caster caster, MovementController movementController, IslandsGenerator islandsGenerator, SharkAttacked sharkAttacked)
        {
            _caster = caster;
            _islandsGenerator = islandsGenerator;
            _movementController = movementController;
            sharkAttacked.Listen(SharkAttacked);
        }

        public ThingUse Type => ThingUse.NonThing;
        public string Icon => "function_icon_09";
        public int Priority => 450;
        private void SharkAttacked(bool on)
        {
            _isSharkAttack = on;
        }

        public bool Check()
        {
            if (_movementController.IsOnIsland() || _isSharkAttack)
            {
                _isCheck = false;
                return _isCheck;
            }

            // The cast length is recomputed on every fifth counted call as 400 plus the player's
            // distance from the origin. For example, at (300,0,400) it becomes 900. Until the
            // first recompute it stays 0.
            _numStep++;
            if (_numStep > PASS_STEPS)
            {
                _distance = 400 + _movementController.GetPosition().magnitude;
                _numStep = 0;
            }
            
            _barier = _caster.Cast<Transform>(_distance, _mask);
            _isCheck = _barier != null;            
            return _isCheck;
        }

        /// <summary>
        /// Uses the barrier stored by the last Check, so Check must have returned true just before.
        /// </summary>
        public void Act(Item item = null)
        {
            _islandsGenerator.StartIsland(_barier.parent.position);
        }

        public bool IsUse() => false;

        public void Disable()
        {
            
        }

        public void Step()
        {
            
        }
    }
}
