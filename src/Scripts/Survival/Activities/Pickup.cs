using System;
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Signals;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
    // Picks up the floating or lying item the player looks at, or the one tapped on an island (DoPickup).
    public class Pickup : IActivityNonThing
    {
        [Serializable]
        public class Settings
        {
            public string Icon;
            public float Distance = 3f;
        }

        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly PickablesManager _pickables;
        private readonly int _mask = LayerMask.GetMask("Item");
        private PickableComponent _target;

        public Pickup(Settings settings, Caster caster, PickablesManager pickables, DoPickup doPickup)
        {
            _settings = settings;
            _caster = caster;
            _pickables = pickables;
            doPickup.Listen(Take);
        }

        public ThingUse Type => ThingUse.NonThing;
        public string Icon => _settings.Icon;
        public int Priority => 300;

        public bool Check()
        {
            _target = _caster.Cast<PickableComponent>(_settings.Distance, _mask);
            return _target != null;
        }

        public void Act(Item item = null)
        {
            if (_target != null) Take(_target);
        }

        private void Take(PickableComponent pickable)
        {
            if (pickable.Special) return;
            _pickables.Take(pickable.Uid, true);
            pickable.Destroy();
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
