/*
 * Fires the pickaxe-hit signal on a raycast-hit object, using a given tool or bare hands when the
 * tool is "None". Check needs a hit whose required item is the tool and, except for "None", the
 * tool in the belt; Act fires at once for bare hands, or after the arms animation for a tool.
 */
using Containers.Controllers;
using Survival.Drawers;
using Survival.Interfaces;
using Survival.Islands.ResOnIsland;
using Things.Enums;
using Things.Models;

namespace Survival.Activities
{
    public abstract class PickResource : PickWithItem, IActivityNonThing
    {
        private readonly HelperRaycastForPickRes _helper;
        private readonly ArmsDrawer _arms;
        private readonly SpawningResOnIslandManager.PickaxeHit _pickaxeHit;
        private readonly StackContainer _belt;
        private readonly string _tool;

        protected PickResource(string tool, HelperRaycastForPickRes helper, ArmsDrawer arms, SpawningResOnIslandManager.PickaxeHit pickaxeHit, StackContainer belt)
        {
            _tool = tool;
            _helper = helper;
            _arms = arms;
            _pickaxeHit = pickaxeHit;
            _belt = belt;
        }

        public ThingUse Type => ThingUse.NonThing;
        public string Icon => _tool;
        /// <summary>
        /// Fixed at 350, above Pickup 300, PickupContainer 250 and Station 200.
        /// </summary>
        public int Priority => 350;

        public bool Check()
        {
            return _helper.IsRayCast() && _helper.GetUseItem() == _tool
                   && (_tool == "None" || _belt.Contains(new ThingType(_tool)));
        }

        public void Act(Item item = null)
        {
            var target = _helper.GetCollider();
            if (target == null) return;
            if (_tool == "None")
            {
                _pickaxeHit.Fire(target.gameObject);
                return;
            }

            _arms.Draw(_tool);
            // The target is captured now, so the hit lands on the object seen at Act time even if
            // the aim moves before the callback.
            _arms.Use(Type, () => _pickaxeHit.Fire(target.gameObject));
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
