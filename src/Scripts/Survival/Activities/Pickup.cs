using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Signals;

namespace Survival.Activities
{
    public class Pickup : LookActivity<PickableComponent>
    {
        private readonly PickablesManager _pickables;

        public Pickup(Settings settings, Caster caster, PickablesManager pickables, DoPickup doPickup) : base(settings, caster, "Item")
        {
            _pickables = pickables;
            doPickup.Listen(Act);
        }

        public override int Priority => 300;

        protected override void Act(PickableComponent pickable)
        {
            if (pickable.Special) return;
            _pickables.Take(pickable.Uid, true);
            pickable.Destroy();
        }
    }
}
