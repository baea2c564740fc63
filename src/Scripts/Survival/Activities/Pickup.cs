/*
 * Takes the PickableComponent the player looks at on the Item layer, the layer ItemPrefabs puts
 * its generated boxes on. The DoPickup signal calls the same action directly, without the look
 * check.
 */
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Signals;

namespace Survival.Activities
{
    public class Pickup : LookActivity<PickableComponent>
    {
        private readonly PickablesManager _pickables;
        private readonly GetPickable _getPickable;

        public Pickup(Settings settings, Caster caster, PickablesManager pickables, DoPickup doPickup, GetPickable getPickable) : base(settings, caster, "Item")
        {
            _pickables = pickables;
            _getPickable = getPickable;
            doPickup.Listen(Act);
        }

        public override int Priority => 300;

        protected override void Act(PickableComponent pickable)
        {
            // Special pickables are left alone, whether reached by look or by signal.
            if (pickable.Special) return;
            _pickables.Take(pickable.Uid, true);
            pickable.Destroy();
            _getPickable.Fire(pickable.gameObject.GetInstanceID());
        }
    }
}
