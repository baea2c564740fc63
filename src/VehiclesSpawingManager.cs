/*
 * Creates vehicles from model data and routes vehicle signals to them by id. CreateRaft
 * instantiates the prefab under a shared Vehicles parent and builds its path from the children of
 * the waypoint prefab. It wraps both in an injected VehicleManager and registers it unless the id
 * is already taken. The constructor subscribes to the destroy, pause, management and game-pause
 * signals. Each handler looks the vehicle up by name and ignores unknown names, while game pause
 * reaches every registered vehicle.
 */
using System; 
using System.Collections.Generic;
using Acme.Data;
using Acme.Gui.Signals;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Vehicles
{
    public class VehiclesSpawingManager
    {
        /// <summary>
        /// A set of changes carried by a management signal. Each constructor sets one or two fields
        /// and leaves the rest neutral (zero speed change, false, null), and OnManagement treats
        /// neutral values as no change.
        /// </summary>
        public class VehicleChanges
        {
            public float SpeedChange;
            public bool RemoveAllPassangers;
            public GameObject PassangerForRemove;

            public VehicleChanges(GameObject passanger)
            {
                SpeedChange = 0;
                RemoveAllPassangers = false;
                PassangerForRemove = passanger;
            }

            public VehicleChanges(float speedChange)
            {
                SpeedChange = speedChange;
                RemoveAllPassangers = false;
                PassangerForRemove = null;
            }
            
            public VehicleChanges(float speedChange, bool removeAllPassangers)
            {
                SpeedChange = speedChange;
                RemoveAllPassangers = removeAllPassangers;
                PassangerForRemove = null;
            }

            public VehicleChanges(bool removeAllPassangers)
            {
                SpeedChange = 0;
                RemoveAllPassangers = removeAllPassangers;
                PassangerForRemove = null;
            }
        }
        
        private readonly DiContainer _di;
        private readonly ModelVehicles _modelVehicles;
        private readonly VehicleDestroy _vehicleDestroy;
        private readonly VehiclePause _vehiclePause;
        private readonly VehicleManagement _vehicleManagement;
        private readonly Pause _pause;
        private readonly Construct.Controllers.Builder _builder;

        private Dictionary<string, VehicleManager> _vehicles;
        private Transform _parent;

        public VehiclesSpawingManager(DiContainer di, ModelVehicles modelVehicles, 
            VehicleDestroy vehicleDestroy, VehiclePause vehiclePause, VehicleManagement vehicleManagement, 
            Pause pause, Construct.Controllers.Builder builder)
        {
            _di = di;
            _modelVehicles = modelVehicles;
            _vehicleDestroy = vehicleDestroy;
            _vehiclePause = vehiclePause;
            _vehicleManagement = vehicleManagement;
            _pause = pause;
            _builder = builder;
            _vehicles = new Dictionary<string, VehicleManager>();
            // The Vehicles root is created in the active scene when this manager is constructed,
            // and every vehicle is parented under it.
            _parent = new GameObject("Vehicles").transform;
            _pause = pause;

            Listen();
        }

        private void Listen()
        {
            _vehicleDestroy.Listen(OnDestroy);
            _vehiclePause.Listen(OnPause);
            _vehicleManagement.Listen(OnManagement);
            _pause.Listen(OnGamePause);
        }


        public VehicleManager CreateRaft(string id)
        {
            var raft = CreateVehicle(id);

            // If the id already exists, a new vehicle is still created and returned but not
            // registered, so signals keep reaching the first one.
            if (!_vehicles.ContainsKey(id))
                _vehicles.Add(id, raft);

            return raft;
        }

        public bool IsVehicleAlreadyInGame(string idVehicle)
        {
            return _vehicles.ContainsKey(idVehicle);
        }

        private VehicleManager CreateVehicle(string uid)
        {
            var veh = _di.InstantiatePrefab(_modelVehicles.GetModel(uid));

            veh.SetActive(true);
            veh.transform.SetParent(_parent);
            veh.tag = "Vehicle";
            veh.layer = 17;

            var path = CreateWayPointsFromPrefabChildren(_modelVehicles.GetWaypoints(uid));
            var speed = _modelVehicles.GetSpeed(uid);

            // For BigRaft, every waypoint shifts toward negative x by the builder's recommended
            // distance minus 6. A distance of 10 moves each point 4 units.
            if (uid == "BigRaft")
            {
                for (int i = 0; i<path._points.Count; i++)
                    path._points[i] -= new Vector3(_builder.GetRecommenedDistance()-6, 0, 0);
            }


            var raft = new VehicleManager();
            raft.Initialiaze(uid, veh, path, speed);
            _di.Inject(raft);

            return raft;
        }


        /// <summary>
        /// The waypoints are the world positions of the instance's direct children, in child order.
        /// The temporary instance is destroyed once they are copied.
        /// </summary>
        private Path CreateWayPointsFromPrefabChildren(GameObject path)
        {
            var instance = _di.InstantiatePrefab(path);

            var wayPoints = new Path {_points = new List<Vector3>()};

            for (var i = 0; i < instance.transform.childCount; ++i)
                wayPoints._points.Add(instance.transform.GetChild(i).transform.position);

            UnityEngine.Object.Destroy(instance);

            return wayPoints;
        }

        private void OnDestroy(string vehName)
        {
            VehicleManager veh;
            if (!_vehicles.TryGetValue(vehName, out veh))
                return;
            
            // The manager tears itself down before its entry is removed, so later signals with
            // this name are ignored.
            veh.DestroyManager();
            _vehicles.Remove(vehName);
        }

        private void OnPause(string vehName, float time)
        {
            VehicleManager veh;
            if (!_vehicles.TryGetValue(vehName, out veh))
                return;
            
            veh.OnVehiclePause(time);
        }

        private void OnManagement(string vehName, VehicleChanges values)
        {
            VehicleManager veh;
            if (!_vehicles.TryGetValue(vehName, out veh))
                return;

            // One set of changes can apply several parts in this order: clear all passengers,
            // change the speed, remove one passenger.
            if (values.RemoveAllPassangers)
                veh.RemoveAllPassengers();

            // Zero means no speed change, so a change of exactly zero can't be requested.
            if(values.SpeedChange != 0)
                veh.ChangeSpeed(values.SpeedChange);
            
            if (values.PassangerForRemove != null)
                veh.RemovePassanger(values.PassangerForRemove);
        }

        private void OnGamePause(bool isPause)
        {
            // Game pause and resume reach every registered vehicle through the overloads that take
            // no time.
            foreach (var vehicle in _vehicles)
            {
                var component = vehicle.Value;

                if (isPause)
                {
                    component.OnVehiclePause();
                }
                else
                {
                    component.OnVehicleResume();
                }
            }
        }
    }
}
