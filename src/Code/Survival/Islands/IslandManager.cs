/*
 * Builds one island in the scene from an IslandModel, gives it a map marker and runs the trip from
 * the raft to that island. CreateIsland must run first, because it sets the model, the island
 * object and the activity observer that the later methods read. A marker click goes to
 * OnIslandClick, which opens the swim window. MovingToIsland shades the screen into MoveToIsland,
 * which starts the boat swim and registers EndMove on the swim window; EndMove shades into
 * EndMoveToIsland, which ends in StartScene spawning the island content and calling the save
 * action. DestroyIsland undoes creation: markers, spawned content, the island object and its
 * prefab entry.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Helpers;
using Acme.Utils;
using Garmerix;
using Construct.Replace.Signals;
using DefaultNamespace;
using DG.Tweening;
using DropContainers01;
using Dialogs.Signals;
using Markers;
using Markers.Models;
using Markers.Signals;
using Observer;
using Observer.Interfaces;
using Quests;
using ResourceManager;
using Setting.Models;
using Survival.Activities;
using Survival.Controllers;
using Survival.Drawers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.Islands.Data;
using Survival.Islands.ResOnIsland;
using Survival.Islands.View;
using Survival.Islands.View.Windows.Managers;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using Statistics.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Islands
{
    /// <summary>
    /// One instance per island; IslandsFabric constructs it with a save callback and injects its
    /// fields before calling CreateIsland.
    /// </summary>
    public class IslandManager
    {
        /// <summary>
        /// Null until the delayed creation in CreateIsland fires, which is why SetMarker,
        /// UpdateMarker and DestroyMarkers test it before use.
        /// </summary>
        private Marker _marker;
        private OpenSignal<SwimToIslandWindowManager> _swimIsland;
        private IslandModel _model;
        private GameObject _island;
        private BoatView _boatView;
        /// <summary>
        /// Invoked at the end of StartScene, once the player has arrived and the island content has
        /// been spawned.
        /// </summary>
        private Action _save;

        [Inject]
        private DiContainer _di;
        [Inject]
        private ListenMarker _listenMarker;
        [Inject]
        private UnlistenMarker _unlistenMarker;
        [Inject]
        private IslandPrefabs _islandPrefabs;
        [Inject]
        private MovementController _movement;
        [Inject]
        private Boat _boat;
        [Inject]
        private IslandCheckConditions _checkConditions;
        [Inject]
        private Shading _shading;
        [Inject]
        private WindowsController _windows;
        [Inject]
        private SwimToIslandWindowManager _swimToIslandWindow;
        [Inject]
        private SwimIslandWindow _swimWindow;
        [Inject]
        private AnalyticsManager _analytics;
        [Inject]
        private AnalyticsRaft _analyticsRaft;
        [Inject]
        private Acme.Gui.Signals.Pause _pause;
        [Inject]
        private ScreenStateChange _screenState;
        [Inject]
        private ObserverManager _observerManager;
        [Inject]
        private GameSettings _gameSettings;
        [Inject]
        private AdvertiseShow _advertise;
        [Inject]
        private CraftBuilding _craftBuilding;
        [Inject]
        private HudMarkerManager _hudMarkerManager;
        [Inject]
        private TutorialQuestStart _questStart;
        [Inject]
        private Statistics.Signals.StatisticsInc _statisticsInc;
        [Inject]
        private StatisticsAdd _statisticsAdd;
        [Inject]
        private SpawingObjectsManagerForIsland _spawing;
        [Inject]
        private SpawningResOnIslandManager _resSpawing;
        [Inject]
        private IslandMarkerData _islandMarkerDB;
        [Inject]
        private EventMessage _eventMessage;
        [Inject]
        private GameTimer _gameTimer;
        [Inject]
        private PlayerOnIsland _playerOnIsland;
        [Inject]
        private JourneyManager _journeyManager;
        [Inject]
        private QuestManager _questManager;
        [Inject]
        private ArmsDrawer _armsDrawer;
        [Inject]
        private HudPanelView _hudPanelView;
        [Inject]
        private DialogSignals _dialogSignals;
        [Inject]
        private ReplaceSignals _replaceSignals;
        
        private float _isStart;

        /// <summary>
        /// Shared observer named "UseActivity", fetched in CreateIsland; while its value is true,
        /// island clicks are ignored.
        /// </summary>
        private IObserverLite<bool> _observableIsUseActivity;
        private bool _questWithNameExitFromIsland;

        /// <summary>
        /// Reads the observer on each access, so it always reflects the current value; it
        /// dereferences null if CreateIsland has not run yet.
        /// </summary>
        private bool _isUseActivity   => _observableIsUseActivity.Value;

        public IslandManager(Action save)
        {
            _save = save;
        }

        private void InitReplace()
        {
        }

        public GameObject Island => _island;
        public IslandView IslandView { get; private set; }

        /// <summary>
        /// Creates an empty root named after the prefab under the given parent, adds IslandView and
        /// instantiates the prefab as its child in Image. It also stores the root in _island, which
        /// CreateIsland relies on. Injection covers the whole root before Initial receives the
        /// prefab path.
        /// </summary>
        private IslandView PrepareIslandView(IslandTypes type, Transform parent)
        {
            var info = _islandPrefabs.GetIsland(type);

            _island = new GameObject(info.View.name);
            _island.transform.parent = parent;
            var result = _island.AddComponent<IslandView>();
            result.Image = UnityEngine.Object.Instantiate(info.View, _island.transform);
            _di.InjectGameObject(_island);
 
            var path = _islandPrefabs.GetPath(info);
            result.Initial(path);

            return result;
        }


        public void CreateIsland(IslandModel model, Transform parent)
        {
            _observableIsUseActivity = _observerManager.GetObserver<bool>("UseActivity");

            _isStart = 0;

            _model = model;
            IslandView = PrepareIslandView(model.IslandType, parent);
            
            // Only logs; the code below keeps working with _island.
            if (IslandView == null)
            {
                Debug.LogErrorFormat("[{0}]| can't find IslandGameObject on island {1}", GetType(), model.Index);
            }

          
                _island.gameObject.SetActive(true);
            
            // The boat inside the island prefab stays hidden on creation; MovingToIsland hides it
            // again, and CreateBoatMarker places a marker at its position.
            _boatView = _island.GetComponentInChildren<BoatView>();
            if (_boatView != null)
                _boatView.gameObject.SetActive(false);
            
            _island.transform.position = model.Position;
   
            // Built from the Unity instance id of the new root, so each island object created in a
            // run gets its own id; DestroyIsland passes this id to the spawner to remove the trash
            // and resources tied to this island.
            _model.id = "Island" + _island.GetInstanceID();
            // Marker creation waits 6 seconds, so _marker stays null until then; both creators
            // return early if the island object was destroyed in the meantime.
            DOVirtual.DelayedCall(6, () =>
            {
                if (model.Index.IsTutorial())
                {
                    CreateTutorialMarker();
                }
                else
                {
                    CreateMarker();
                }
            });
        }

        /// <summary>
        /// Copies data.Marker into NewRomb and hides the marker unless the journey manager returns
        /// an entry for this island with Open set; a locked island (Open false) or a missing entry
        /// both give Hide = true.
        /// </summary>
        public void SetMarker(MarkerData data)
        {
            if (_marker == null) return;
            
            _marker.NewRomb = data.Marker;
            var available = _journeyManager.GetAvailableIsland(_model.Index);
            _marker.Hide = available == null || !available.Open;
        }

        /// <summary>
        /// Markers are unregistered first, then the trash and resources tracked by _model.id, then
        /// the scene object and its prefab entry; the spawners' own Destroy runs last, after the
        /// per-island cleanup.
        /// </summary>
        public void DestroyIsland()
        {
            DestroyMarkers();
            _spawing.DestroyTrash(_model.id);
            _spawing.DestroyResourcesOnIsland(_model.id);
            UnityEngine.Object.Destroy(_island);
            _islandPrefabs.DisposeIsland(_model.IslandType);
            UnityEngine.Object.Destroy(_boatView);
            _model.Containers.Clear();

            _spawing.Destroy();
            _resSpawing.Destroy();
        }

        /// <summary>
        /// Uses the default marker data and a fixed uid rather than the per-type table, and does
        /// not call SetMarker, so availability does not hide this marker here.
        /// </summary>
        public void CreateTutorialMarker()
        {
            if (_island == null || _island.gameObject == null)
            {
                return;
            }
            Debug.Log("[IslandManager] Create tutorial marker");
            var data = MarkerData.Default;

            // The marker sits 33 units above the island origin, and a click on it calls
            // OnIslandClick.
            _marker = new Marker("Tutorialisland",
                             data.Icon,
                             _island.transform.position + Vector3.up * 33,
                             Color.white,
                             Color.white,
                             OnIslandClick,
                             scale: data.ScaleFloat)
            {
                MarkerType = Marker.Type.Island
            };
            _marker.SupportUid = "Tutorialisland";
            _marker.NewRomb = data.Marker;

            // The pulsing arrow is added only while Quest8 or Quest20_0 is among the started
            // quests.
            if (_questManager.Started.Exists(x => x.Uid == "Quest8" || x.Uid == "Quest20_0") && !_marker.WithArrow )
            {
                _marker.WithArrow = true;
                _marker.ArrowSize = 25;
                _marker.IsPulse = true;
            }
            
            _listenMarker.Fire(_marker);
        }


        private void CreateMarker()
        {
            if (_island == null || _island.gameObject == null)
            {
                return;
            }
            
            var data = _islandMarkerDB.GetMarkerData(_model.IslandType);

            _marker = new Marker(_model.id,
                             data.Icon,
                             _island.transform.position + Vector3.up * 33,
                             Color.white,
                             Color.white,
                             OnIslandClick,
                             scale: data.ScaleFloat)
            {
                MarkerType = Marker.Type.Island
            };

            // Dots in the index string become underscores; for example, an index printing as "1.2"
            // gives "Island_1_2".
            _marker.SupportUid = "Island_" + _model.Index.ToString().Replace('.', '_');

            SetMarker(data);
            _listenMarker.Fire(_marker);
        }

        /// <summary>
        /// A pending replace is reset on every click, whatever happens next. The click is then
        /// dropped if an activity is in use, the player is already on an island, the requirements
        /// fail, or the island is not available and open. Otherwise the swim window manager
        /// receives this manager, the cost and the description before its window opens.
        /// </summary>
        public void OnIslandClick()
        {
            if (ReplaceSignals.IsReplace)
            {
                _replaceSignals.ResetReplace.Fire();
            }
            if(_isUseActivity) return;
            if(_movement.IsOnIsland()) return;
            if (!_checkConditions.CheckRequirements(_model)) return;
            
            var available = _journeyManager.GetAvailableIsland(_model.Index);
            if(available == null || !available.Open) return;

            _swimToIslandWindow.SetIslandManager(this);
            _swimToIslandWindow.SetParameters(_checkConditions.GetCost(_model.Index));
            _swimToIslandWindow.SetDescription(_model.GetDescription());
            _swimIsland = _windows.Window<SwimToIslandWindowManager>();
            _swimIsland.Fire();
            Debug.Log("Island index = " + _model.Index.GetUid() + "\n");
        }

        /// <summary>
        /// Short-circuits at the first null dependency, so only that one is logged.
        /// </summary>
        public bool IsNorm()
        {
            return CheckObject(_journeyManager, "_journeyManager")
                && CheckObject(_playerOnIsland, "_playerOnIsland")
                && CheckObject(_gameTimer,"_gameTimer")
                && CheckObject(_spawing, "_spawing")
                && CheckObject(_analytics, "_analytics")
                && CheckObject(_eventMessage, "_eventMessage")
                && CheckObject(_craftBuilding, "_craftBuilding")
                && CheckObject(_swimWindow, "_swimWindow");
        }

        private bool CheckObject(object obj, string name)
        {
            var result = obj != null;
            if (!result)
            {
                UnityEngine.Debug.LogErrorFormat("[{0}] {1} == null", GetType(), name);
            }
            return result;
        }

        /// <summary>
        /// A time of 0 reaches the boat's Swim unchanged, while the swim window timer uses 7
        /// instead.
        /// </summary>
        public void MovingToIsland(int time = 0)
        {
            if (!IsNorm())
            {
                return;
            }
            
            _playerOnIsland.Fire(true, _model.Index);
            if (_boatView == null && _island != null)
            {
                _boatView = _island.GetComponentInChildren<BoatView>();
            }

            if (_boatView != null)
                _boatView.gameObject.SetActive(false);
            
            D.Plain("[Raft.IslandManager.StartMovingtToIsland] start move!").Red.Log();

            _analytics.Event("travel.click", new Dictionary<string, object> { { "location", _model.GetDescription() } });
             _craftBuilding.Fire(null, () => { }, () => { }, null);
                // The move runs as the shading callback, so it starts only after the screen is
                // shaded.
                _shading.ShowShading(() => MoveToIsland(time), true);
        }

        private void MoveToIsland(int time)
        {
            _questManager.InteractionObjectsEnable();
            // Journey state is updated even when the island object is gone; only the scene work
            // below needs _island.
            _journeyManager.MoveToIsland(_model.Index);

            if (_island == null)
            {
                return;
            }

            var environment = _island.GetComponentInChildren<EnvironmentModel>();
            
            _spawing.CreateTrash(_model, environment);
            _spawing.CreateAnimals(_island.transform.position);

            // The boat is placed 85 units back on x and z from the island, at height 0, and swims
            // from 75 units back to the island centre at height 0. For an island at (400,5,0), the
            // boat goes to (315,0,-85) and swims from (325,0,-75) to (400,0,0).
            Vector3 startPositon = new Vector3(_model.Position.x, 0, _model.Position.z) - new Vector3(75, 0, 75);
            _movement.SetPosition(_boat.transform.position);
            _movement.StopMoving();
            _boat.gameObject.SetActive(true);
            _armsDrawer.ShowBoatArms(true);
            _boat.transform.position = _model.Position - new Vector3(85, 0, 85);
            // The movement controller receives the position before y is zeroed on the next line.
            _movement.SetPosition(_boat.transform.position);
            _boat.transform.position = new Vector3(_boat.transform.position.x, 0, _boat.transform.position.z);
            _boat.Swim(startPositon, new Vector3(_model.Position.x, 0, _model.Position.z), time);
          
            // Pausing is followed by OnPause, which pauses again whenever something unpauses
            // during the swim; EndMoveToIsland removes this listener before unpausing.
            _pause.Fire(true);
            _pause.Listen(OnPause);
            _screenState.Listen(OnScreenStateChange);
            
            if(time == 0) time = 7;
            _swimWindow.SetTimer(time);
            // The swim window calls EndMove back, and the arrival sequence continues from there.
            _swimWindow.Listen(EndMove);
            
            _hudPanelView.Deactivate();
        }

        private void OnShowInterstial()
        {
            _analyticsRaft.OnTutorialEvent("ad.Interstitial.first");
        }

        /// <summary>
        /// Unlistens from screen state first, so OnScreenStateChange can no longer reopen the swim
        /// window, then shades into EndMoveToIsland.
        /// </summary>
        private void EndMove()
        {
            Debug.Log("EndMove");
            _screenState.Unlisten(OnScreenStateChange);
            _swimWindow.gameObject.SetActive(false);
            _shading.ShowShading(EndMoveToIsland, false);
        }

        private void EndMoveToIsland()
        {
            Debug.Log("EndMove2");
            _hudPanelView.Activate();
            // Only index numbers 2 or 3 add to the MoveToIsland.AnyFirst statistic.
            if (_model.Index.GetNumber() == 2 || _model.Index.GetNumber() == 3)
            {
                _statisticsAdd.Fire("MoveToIsland.AnyFirst", 1);
            }
           
            _boat.Stop();
            _armsDrawer.ShowBoatArms(false);
            _journeyManager.VisitIsland(_model.Index);
            _boat.SetPlayer();
            // The listener is removed before Fire(false); otherwise OnPause would immediately
            // pause again.
            _pause.Unlisten(OnPause);
            _pause.Fire(false);
            _movement.StopMoving(false);
            _boat.gameObject.SetActive(false);
            StartScene();
        }

        /// <summary>
        /// Public and usable without the swim sequence, but it needs IslandView and _island from
        /// CreateIsland.
        /// </summary>
        public void StartScene()
        {
            if (IslandView == null)
            {
                UnityEngine.Debug.LogError("!!! in StartScene IslandView == null");
                return;
            }

            SetPlayerPosition();

            var environment = _island.GetComponentInChildren<EnvironmentModel>();
            _spawing.Create(environment, _model);
            
            _swimWindow.gameObject.SetActive(false);

            var exitFromScene = UnityEngine.Object.FindObjectOfType<ExitFromScene>();
            exitFromScene.enabled = true;
            _resSpawing.Create(_model, environment);

            _resSpawing.CreateResFromObjectsOnScene(_model.Index.GetUid(), _island.transform.position);

            _spawing.CreateResources(_model, environment);

            // The in-transit flag is cleared before _save runs, so the saved state records the
            // arrival.
            _model.InMoving = false;

            _save();
            _analyticsRaft.OnIslandStart();
            var s = _model.Index.Archipelago + "_" + _model.Index.Island;
            // The key joins the archipelago and island parts; for example, archipelago 1 and
            // island 4 give "island.arrived.1_4".
            _statisticsAdd.Fire($"island.arrived.{s}", 1);

            // The raft analytics count already includes this arrival, since OnIslandStart ran just
            // above.
            if (_analyticsRaft.GetVisitedIslands() == 1)
            {
                _statisticsAdd.Fire("traveler.set.show", 1);
            }
        }


        /// <summary>
        /// Places the player at the view's spawn point, facing the View transform or, if there is
        /// none, the island root at height 0; 0.5f is passed through to the movement controller.
        /// </summary>
        private void SetPlayerPosition()
        {
            var island = IslandView.Island;
                
            var point = island.PlayerSpawn.position;

            var lookAt = island.View;
            var lookAtPosition = lookAt != null ? lookAt.position : new Vector3(_island.transform.position.x, 0, _island.transform.position.z);
            
            _movement.SetPositionAndLookAt(point, lookAtPosition, 0.5f);
        }

        /// <summary>
        /// During the swim, a Pause state hides the window and pauses both window and boat, and
        /// returning to None reopens and resumes them; the activeSelf checks keep each branch from
        /// running twice in a row.
        /// </summary>
        private void OnScreenStateChange(ScreenState obj)
        {
            if (_swimWindow.gameObject.activeSelf && obj == ScreenState.Pause)
            {
                _swimWindow.Pause();
                _boat.Pause();
                _swimWindow.gameObject.SetActive(false);
            }

            if (!_swimWindow.gameObject.activeSelf && obj == ScreenState.None)
            {
                _swimWindow.gameObject.SetActive(true);
                _boat.Resume();
                _swimWindow.Resume();
            }
        }

        /// <summary>
        /// Undoes any unpause during the swim, so the game stays paused until EndMoveToIsland.
        /// </summary>
        private void OnPause(bool pauseState)
        {
            if (!pauseState)
                _pause.Fire(true);
        }


        /// <summary>
        /// Unlike SetMarker, this leaves Hide unchanged when the journey manager has no entry for
        /// the island.
        /// </summary>
        public void UpdateMarker()
        {
            var available = _journeyManager.GetAvailableIsland(_model.Index);

            if(_marker != null && available != null)
                _marker.Hide = !available.Open;
        }

        
        /// <summary>
        /// Fetched in CreateBoatMarker and fired from ActionOnMarker.
        /// </summary>
        private OpenSignal<BackToRaftPopupManager> _openSignal;
 
        private Marker _boatMarker;

        /// <summary>
        /// Needs _boatView from the island prefab; clicking the marker runs ActionOnMarker, and the
        /// back-to-raft window signal is fetched here for that handler.
        /// </summary>
        public void CreateBoatMarker()
        {
            Debug.Log("create boat marker, tutor done= " + TutorDone());
            _boatMarker = new Marker("Boat" + _boatView.gameObject.gameObject.GetInstanceID(),
                                 "boat",
                                 _boatView.gameObject.gameObject.transform.position + Vector3.up,
                                 7.5f,
                                 true,
                                 false,
                                 false,
                                 ActionOnMarker);
            _boatMarker.SupportUid = "ReturnRaft";
            _listenMarker.Fire(_boatMarker);

            _openSignal = _windows.Window<BackToRaftPopupManager>();
        }

        /// <summary>
        /// Only unregisters the markers; the fields keep their references.
        /// </summary>
        public void DestroyMarkers()
        {
            if(_boatMarker != null)
                _unlistenMarker.Fire(_boatMarker);
            
            if(_marker != null)
                _unlistenMarker.Fire(_marker);
        }


        /// <summary>
        /// The replace reset runs on every click, but the back-to-raft popup opens only once the
        /// tutorial is done or the exit-quest flag is set.
        /// </summary>
        private void ActionOnMarker()
        {
            Debug.Log("Click me " + TutorDone()+","+_questWithNameExitFromIsland);
            _replaceSignals.ResetReplace.Fire();
            if (TutorDone()||_questWithNameExitFromIsland)
                _openSignal.Fire();
        }

        private bool TutorDone()
        {
            return EventQuestStarter.TutorialDone;
        }

        public IslandModel GetModel()
        {
            return _model;
        }

    
    }
}
