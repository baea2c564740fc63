/*
 * Activity that fires OpenStation with the UIStationComponent looked at on the Station layer;
 * priority 200.
 */
using Survival.Components;
using Survival.Helpers;
using Survival.Signals;

namespace Survival.Activities
{
    public class Station : LookActivity<UIStationComponent>
    {
        private readonly OpenStation _openStation;

        public Station(Settings settings, Caster caster, OpenStation openStation) : base(settings, caster, "Station")
        {
            _openStation = openStation;
        }

        public override int Priority => 200;

        protected override void Act(UIStationComponent target) => _openStation.Fire(target);
    }
}
