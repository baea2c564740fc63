/*
 * Resolves map locations from the Zenject container by binding id and records each one it creates
 * in a list that GetLocations hands out.
 */
using System.Collections.Generic;
using Survival.Map.Locations;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    public class LocationFactory
    {
        private readonly DiContainer _container;
        private readonly List<ILocation> _locations = new List<ILocation>();

        [Inject]
        public LocationFactory(DiContainer container)
        {
            _container = container;
        }

        public List<ILocation> GetLocations()
        {
            // Returns the list itself, so callers see locations created later.
            return _locations;
        }

        public ILocation Create(string uid)
        {
            // uid must match an ILocation binding id such as "House". Creating the same uid twice
            // adds two entries to the list.
            var location = _container.ResolveId<ILocation>(uid);
            _locations.Add(location);
            return location;
        }
    }
}
