/*
 * Asset that maps island types to marker settings; a lookup returns the first entry whose Type
 * matches, or MarkerData.Default when none does.
 */
using System.Linq;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Islands/IslandsMarkerData", fileName = "IslandMarkerData")]
    public class IslandMarkerData : ScriptableObject
    {
        [SerializeField] private MarkerData[] _markerData;

        public MarkerData GetMarkerData(IslandTypes type)
        {
            var data = _markerData.FirstOrDefault(x => x.Type == type);
            return data ?? MarkerData.Default;
        }
    }
}
