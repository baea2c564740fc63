/*
 * Activity that fires OnPickupDropContainer with the DropContainerComponent looked at on the
 * DropContainer layer; priority 250.
 */
using DropContainers01;
using Installers;
using Survival.Helpers;

namespace Survival.Activities
{
    public class PickupContainer : LookActivity<DropContainerComponent>
    {
        private readonly OnPickupDropContainer _onPickup;

        public PickupContainer(Settings settings, Caster caster, OnPickupDropContainer onPickup) : base(settings, caster, "DropContainer")
        {
            _onPickup = onPickup;
        }

        public override int Priority => 250;

        protected override void Act(DropContainerComponent target) => _onPickup.Fire(target);
    }
}
