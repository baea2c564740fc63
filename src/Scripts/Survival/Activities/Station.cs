using System;
using Survival.Components;
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Signals;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
    // Opens the station the player looks at.
    public class Station : IActivityNonThing
    {
        [Serializable]
        public class Settings
        {
            public string Icon;
            public float Distance = 3f;
        }

        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly OpenStation _openStation;
        private readonly int _mask = LayerMask.GetMask("Station");
        private UIStationComponent _target;

        public Station(Settings settings, Caster caster, OpenStation openStation)
        {
            _settings = settings;
            _caster = caster;
            _openStation = openStation;
        }

        public ThingUse Type => ThingUse.NonThing;
        public string Icon => _settings.Icon;
        public int Priority => 200;

        public bool Check()
        {
            _target = _caster.Cast<UIStationComponent>(_settings.Distance, _mask);
            return _target != null;
        }

        public void Act(Item item = null)
        {
            if (_target != null) _openStation.Fire(_target);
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
