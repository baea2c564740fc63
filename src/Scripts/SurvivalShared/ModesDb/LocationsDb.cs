/*
 * Map settings asset holding location views and a marker prefab. Its properties return the
 * serialized references, including the array itself.
 */
using Survival.Map;
using UnityEngine;

namespace Installers
{
    [CreateAssetMenu(menuName = "Settings/Map settings", fileName = "MapSettings")]
    public class LocationsDb : ScriptableObject
    {
        [SerializeField] private LocationView[] _locations;
        [SerializeField] private MarkerView _markerPrefab;

        public LocationView[] Locations => _locations;
        public MarkerView MarkerPrefab => _markerPrefab;
    }
}
