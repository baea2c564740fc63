/*
 * Creates one StationInstance per station component uid, with input and output containers, saved
 * data, and a map marker that opens the station. Instance data loads from the data service under
 * "Station." plus the uid. It is saved on creation and on dispose. A component's Disposed event
 * removes its instance, its saved data and its marker. Each tick refreshes the self-running
 * instances with the current time in whole seconds, and opening picks the window from the
 * station's kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using LocalPushNotification.StationPush;
using Markers.Models;
using Markers.Signals;
using Statistics.Signals;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class StationManager : IInitializable, ITickable, IDisposable
    {
        private const string SAVE_KEY = "Station.";
        /// <summary>
        /// Number of Cell, Timestamp and Duration triples in the default data of bonfire and
        /// upgradable stations.
        /// </summary>
        private const int CELLS = 4;

        private readonly Stations _stations;
        private readonly ContainersFactory _containers;
        private readonly IDataService _dataService;
        private readonly OpenStation _openStation;
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly Transitions _transitions;
        private readonly AnalyticsManager _analytics;
        private readonly CollectItems _collectItems;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly ProcessesManager _processesManager;
        private readonly AddItem _addItem;
        /// <summary>
        /// Keyed by component uid. _markers uses the same keys, and InitializeStation and Remove
        /// add and remove both together.
        /// </summary>
        private readonly Dictionary<string, StationInstance> _instances = new Dictionary<string, StationInstance>();
        private readonly Dictionary<string, StationMarker> _markers = new Dictionary<string, StationMarker>();

        public StationManager(Stations stations, ContainersFactory containers, IDataService dataService,
            OpenStation openStation, ListenMarker listenMarker, UnlistenMarker unlistenMarker, Transitions transitions,
            AnalyticsManager analytics, CollectItems collectItems, StatisticsAdd statisticsAdd,
            ProcessesManager processesManager, AddItem addItem)
        {
            _stations = stations;
            _containers = containers;
            _dataService = dataService;
            _openStation = openStation;
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _transitions = transitions;
            _analytics = analytics;
            _collectItems = collectItems;
            _statisticsAdd = statisticsAdd;
            _processesManager = processesManager;
            _addItem = addItem;
        }

        /// <summary>
        /// The station last opened or chosen. It becomes null when that instance is removed.
        /// </summary>
        public StationInstance Current { get; private set; }

        public void Initialize()
        {
            _openStation.Listen(Open);
        }

        // The stations that run on their own (manufactures, fabrics, collectors) work off the seconds passed.
        public void Tick()
        {
            // DateTime ticks are 100-nanosecond units, so dividing by TicksPerSecond (10,000,000)
            // gives whole seconds of local clock time.
            var now = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
            foreach (var instance in _instances.Values)
            {
                // Skips instances without a manufacture and the two cell-based kinds, whose
                // default data holds timers per cell.
                if (instance.Manufacture != null && instance.Kind != "StationBonfire" && instance.Kind != "StationUpgradable")
                {
                    instance.Refresh(now);
                }
            }
        }

        /// <summary>
        /// Saves every instance before unlistening, so its data persists when the manager is
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            _openStation.Unlisten(Open);
            foreach (var instance in _instances.Values)
            {
                Save(instance);
                instance.Unlisten();
            }
        }

        public void InitializeStation(UIStationComponent component)
        {
            // Re-initializing a known uid does nothing, so the first instance and marker are kept.
            if (_instances.ContainsKey(component.Uid))
            {
                return;
            }

            var station = _stations.Find(component.Station);
            // A station with fewer than 1 slot still gets one cell per container, because of
            // Math.Max.
            var storages = new[]
            {
                _containers.Container("Input." + component.Uid, Math.Max(1, station.Slots)),
                _containers.Container("Output." + component.Uid, Math.Max(1, station.Slots))
            };
            // Fabric and collector stations keep only the output container.
            if (station.Kind == "Fabric" || station.Kind == "Collector")
            {
                storages = new[] {storages[1]};
            }

            var data = Load(component.Uid, station.Kind);
            var instance = new StationInstance(component.Uid, station, storages, data, _analytics, _collectItems,
                _statisticsAdd, _processesManager, _addItem);
            _instances.Add(component.Uid, instance);
            // Saved immediately, so a new station's data exists under its key before anything
            // changes.
            Save(instance);

            // The marker sits one unit above the component, and its callback opens this component.
            var marker = new StationMarker("station" + component.Uid, component.Icon,
                component.transform.position + Vector3.up, 4, false, false, false, () => Open(component), instance);
            _markers.Add(component.Uid, marker);
            _listenMarker.Fire(marker);

            // The uid is copied now, so the removal callback uses the value it had at creation.
            var uid = component.Uid;
            component.Disposed += () => Remove(uid);
        }

        public StationInstance FindInstance(string uid)
        {
            // A null uid returns null, because Dictionary.TryGetValue would throw on a null key.
            return uid != null && _instances.TryGetValue(uid, out var instance) ? instance : null;
        }

        public List<StationInstance> FindStations(string name)
        {
            return _instances.Values.Where(i => i.Name == name).ToList();
        }

        public StationInstance FindStatusStorage(string name)
        {
            // Returns the first match in dictionary order. With several stations of one name, this
            // code does not fix which one comes back.
            return _instances.Values.FirstOrDefault(i => i.Name == name);
        }

        public void SetStatusStorage(string name)
        {
            Current = FindStatusStorage(name);
        }

        /// <summary>
        /// Opens the craft window for the first station with that name, passing the recipe uid.
        /// When none exists, nothing opens and Current becomes null.
        /// </summary>
        public void Open(string stationName, string uid)
        {
            Current = FindStations(stationName).FirstOrDefault();
            if (Current != null)
            {
                _transitions.Craft.Fire(new CraftUpgradableManager.Data {StationUid = Current.Kind, Recept = uid});
            }
        }

        public void Replace(UIStationComponent station)
        {
            // Moves the marker of a relocated station. Null and unknown uids are ignored.
            if (station.Uid != null && _markers.TryGetValue(station.Uid, out var marker))
            {
                marker.Position = station.transform.position + Vector3.up;
            }
        }

        /// <summary>
        /// Every cell of every station with time left becomes one entry, labelled with the output
        /// item and sorted soonest first.
        /// </summary>
        public List<StationPushListener.StationWithTime> GetStationTimes()
        {
            var times = new List<StationPushListener.StationWithTime>();
            foreach (var instance in _instances.Values)
            {
                for (var i = 0; i < instance.GetAmountCells(); i++)
                {
                    var time = instance.GetRemainingTimeInSeconds(i);
                    if (time > 0)
                    {
                        times.Add(new StationPushListener.StationWithTime(instance.Name, time)
                            {Receipt = instance.GetItemInOutput(i)});
                    }
                }
            }

            return times.OrderBy(t => t.Time).ToList();
        }

        private void Open(UIStationComponent component)
        {
            // Resolved by uid, so a removed component opens nothing and leaves Current null.
            Current = FindInstance(component.Uid);
            if (Current == null)
            {
                return;
            }

            // Several kinds share a backpack layout: both chest kinds open as "ChestExtendable",
            // and collectors open as "Fabric". Unlisted kinds pass their own name.
            switch (Current.Kind)
            {
                case "StationUpgradable":
                    _transitions.Craft.Fire(new CraftUpgradableManager.Data {StationUid = Current.Kind});
                    break;
                case "LotteryBox":
                    _transitions.LotteryBox.Fire();
                    break;
                case "Chest":
                case "ChestExtendable":
                    _transitions.Backpack.Fire("ChestExtendable");
                    break;
                case "Collector":
                case "Fabric":
                    _transitions.Backpack.Fire("Fabric");
                    break;
                default:
                    _transitions.Backpack.Fire(Current.Kind);
                    break;
            }
        }

        /// <summary>
        /// Runs from the component's Disposed event. It deletes the saved data, so the uid reloads
        /// with defaults if it comes back, and it drops the marker, and clears Current if it was
        /// this instance.
        /// </summary>
        private void Remove(string uid)
        {
            if (!_instances.TryGetValue(uid, out var instance))
            {
                return;
            }

            instance.Unlisten();
            _instances.Remove(uid);
            _dataService.Delete(SAVE_KEY + uid);
            // InitializeStation adds a marker with every instance, so this lookup finds one.
            _unlistenMarker.Fire(_markers[uid]);
            _markers.Remove(uid);
            if (Current == instance)
            {
                Current = null;
            }
        }

        private LongEntry[] Load(string uid, string kind)
        {
            // Saved data is used when it has at least one entry. A missing or empty array falls
            // back to fresh defaults.
            var saved = _dataService.GetObject<Saved>(SAVE_KEY + uid);
            if (saved != null && saved.Data != null && saved.Data.Length > 0)
            {
                return saved.Data;
            }

            // a manufacture without a recipe entry starts at its first recipe (StationInstance.SetReciept); its window needs one
            var keys = kind == "Manufacture" ? new List<string> {"Level", "ProcessCount"} : new List<string> {"Level", "Recipie", "ProcessCount"};
            // Cell-based kinds get Level, Recipie and ProcessCount plus four Cell, Timestamp and
            // Duration triples, 15 entries in all. A manufacture gets Level, ProcessCount,
            // Timestamp, Progress and Duration.
            if (kind == "StationBonfire" || kind == "StationUpgradable")
            {
                for (var i = 0; i < CELLS; i++)
                {
                    keys.AddRange(new[] {"Cell" + i, "Timestamp" + i, "Duration" + i});
                }
            }
            else
            {
                keys.AddRange(new[] {"Timestamp", "Progress", "Duration"});
            }

            // Each default entry has only its key set, and its other fields keep their defaults.
            return keys.Select(k => new LongEntry {Key = k}).ToArray();
        }

        private void Save(StationInstance instance)
        {
            _dataService.SetObject(SAVE_KEY + instance.Uid, new Saved {Data = instance.Data});
        }

        /// <summary>
        /// Wraps the entry array so it is stored as one serializable object under the station's
        /// key.
        /// </summary>
        [Serializable]
        private class Saved
        {
            public LongEntry[] Data;
        }

        /// <summary>
        /// Window openers for the backpack (given a layout name), the craft window (given station
        /// and recipe data) and the lottery box.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<CraftUpgradableManager, CraftUpgradableManager.Data> Craft;
            public readonly OpenSignal<LotteryBoxWindowManager> LotteryBox;

            public Transitions(WindowsController windows)
            {
                Backpack = windows.Window<BackpackManager, string>();
                Craft = windows.Window<CraftUpgradableManager, CraftUpgradableManager.Data>();
                LotteryBox = windows.Window<LotteryBoxWindowManager>();
            }
        }
    }
}
