/*
 * Inspector asset that lists vehicles by Uid with their prefab, waypoint object and start speed.
 * Lookups use SingleOrDefault, which throws InvalidOperationException when two entries share a
 * uid.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Ai.Vehicles
{
    [CreateAssetMenu(menuName = "Enemy/Vehicle", fileName = "Vehicles")]
    public class ModelVehicles : ScriptableObject
    {
        [FormerlySerializedAs("_vehicles")] [SerializeField] private Vehicle[] _vehicles;

        [System.Serializable]
        public class Vehicle
        {
            public string Uid;
            public GameObject Prefab;
            public GameObject Path;
            public float StartSpeed;
        }

        public Vehicle[] GetAll()
        {
            return _vehicles;
        }

        public GameObject GetModel(string uid)
        {
            // Reads Prefab with no null check, so the uid must exist in the list.
            return _vehicles.SingleOrDefault(f => f.Uid == uid).Prefab;
        }

        public GameObject GetWaypoints(string uid)
        {
            var vehicle = _vehicles.SingleOrDefault(f => f.Uid == uid);
            // A missing uid gives null here and 0 from GetSpeed.
            return vehicle == null ? null : vehicle.Path;
        }

        public float GetSpeed(string uid)
        {
            var vehicle = _vehicles.SingleOrDefault(f => f.Uid == uid);
            return vehicle == null ? 0 : vehicle.StartSpeed;
        }
    }
}
