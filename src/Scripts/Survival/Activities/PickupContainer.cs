using System;
using DropContainers01;
using Installers;
using Survival.Helpers;
using Survival.Interfaces;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
    // Opens the drop container the player looks at.
    public class PickupContainer : IActivityNonThing
    {
        [Serializable]
        public class Settings
        {
            public string Icon;
            public float Distance = 3f;
        }

        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly OnPickupDropContainer _onPickup;
        private readonly int _mask = LayerMask.GetMask("DropContainer");
        private DropContainerComponent _target;

        public PickupContainer(Settings settings, Caster caster, OnPickupDropContainer onPickup)
        {
            _settings = settings;
            _caster = caster;
            _onPickup = onPickup;
        }

        public ThingUse Type => ThingUse.NonThing;
        public string Icon => _settings.Icon;
        public int Priority => 250;

        public bool Check()
        {
            _target = _caster.Cast<DropContainerComponent>(_settings.Distance, _mask);
            return _target != null;
        }

        public void Act(Item item = null)
        {
            if (_target != null) _onPickup.Fire(_target);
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
