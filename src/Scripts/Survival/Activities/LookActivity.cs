/*
 * Base for activities aimed at a component of type T that the player looks at: Check casts up to
 * the set distance on one named layer and keeps the hit, and Act hands that kept target to the
 * subclass. Check has to run before Act, or Act does nothing.
 */
using System;
using Survival.Helpers;
using Survival.Interfaces;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
    public abstract class LookActivity<T> : IActivityNonThing where T : Component
    {
        [Serializable]
        public class Settings
        {
            public string Icon;
            public float Distance = 3f;
        }

        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly int _mask;
        private T _target;

        protected LookActivity(Settings settings, Caster caster, string layer)
        {
            _settings = settings;
            _caster = caster;
            // The mask is computed once, from the layer name.
            _mask = LayerMask.GetMask(layer);
        }

        public ThingUse Type => ThingUse.NonThing;
        public string Icon => _settings.Icon;
        public abstract int Priority { get; }

        public bool Check()
        {
            _target = _caster.Cast<T>(_settings.Distance, _mask);
            return _target != null;
        }

        public void Act(Item item = null)
        {
            // The item argument is ignored.
            if (_target != null) Act(_target);
        }

        protected abstract void Act(T target);

        public bool IsUse() => false;

        public void Disable()
        {
        }

        public void Step()
        {
        }
    }
}
