/*
 * Window manager for the map screen that coordinates the side panel, camera, event panel, markers
 * and start-up prompts. Show attaches the child panels to the map view before the base show.
 * Listen then registers every handler and ends by focusing a location, which fires ZoomIn through
 * the markers. Signal-driven ZoomIn and ZoomOut switch between the marker overview and one
 * location with its event panel; both are ignored while the camera is animating. The last zoomed
 * location stays in _active, so the next Listen refocuses it instead of the raft.
 */
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Other;
using LoadLevelManager;
using Plugins.Extensions.CrossPromoModule.CrossPromoWindow;
using Survival.Controllers;
using Statistics;
using Survival.Windows;
using Zenject;

namespace Survival.Map
{
    public class MapManager : AbstractWindowManager, System.IDisposable, IOpen<string>
    {
        private readonly MapView _view;
        private readonly AnalyticsManager _analytics;
        private readonly MapSignals.LookAt _lookAt;
        private readonly StatisticsManager _statistics;
        private readonly EventPanelManager _eventPanel;
        private readonly SidePanelManager _sidePanel;
        private readonly MapCameraManager _cameraManager;
        private readonly AnnounceManager _announce;
        private readonly MarkerManager _locations;
        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly MapSignals.ZoomOut _zoomOut;
        private readonly PlayerManager _playerManager;
        private readonly Acme.Joys.JoysPlayer _joys;
        private readonly Transitions _transitions;
        private readonly Acme.Cloud.DataService.Interfaces.IDataService _service;
        private readonly ExitFromGameManagerForMap _exitFromGameManager;
        private readonly LevelManager _levelManager;
        private readonly Plugins.Extensions.CrossPromoModule.CrossPromoWindow.CrossPromoWindowStarter _crossPromoWindowStarter;

        /// <summary>
        /// Last location zoomed into. ZoomOut does not clear it, so Listen refocuses it and it
        /// stays non-null once any zoom has happened.
        /// </summary>
        private ILocation _active;
        private string _lastScene;
        private bool _isCrosspromAlreadyStarted;

        public MapManager(StatisticsManager statistics, 
            MapView view, AnalyticsManager analytics, 
            MapSignals.LookAt lookAt, MapSignals.ZoomIn zoomIn, MapSignals.ZoomOut zoomOut,
            MarkerManager locations, PlayerManager playerManager, Acme.Cloud.DataService.Interfaces.IDataService service,
            EventPanelManager eventPanel,
            SidePanelManager sidePanel, MapCameraManager cameraManager, AnnounceManager announce,
            Transitions transitions, ExitFromGameManagerForMap exitFromGameManager, LevelManager levelManager,
            CrossPromoWindowStarter crossPromoWindowStarter) : base(view)
        {
            _statistics = statistics;
            _view = view;
            _analytics = analytics;
            _lookAt = lookAt;
            _zoomIn = zoomIn;
            _zoomOut = zoomOut;
            _locations = locations;
            _playerManager = playerManager;
            _eventPanel = eventPanel;
            _sidePanel = sidePanel;
            _cameraManager = cameraManager;
            _announce = announce;
            _service = service;
            _transitions = transitions;
            _exitFromGameManager = exitFromGameManager;
            _levelManager = levelManager;
            _crossPromoWindowStarter = crossPromoWindowStarter;

            // Runs as soon as the container builds the manager, before Show or Listen.
            Other.TimeManager.OpenWindow();
        }

        public override void Show()
        {
            _sidePanel.Attach(_view.transform);
            _cameraManager.Attach(_view.transform);
            _eventPanel.Attach(_view.transform);
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnExitFromGame);

            // Counts as the very first session only when the local launch count is 0 and no global
            // entry exists yet for the key.
            if (_statistics.Get("player.gameLaunch") == 0 && _statistics.GetGlobalEntry("player.gameLaunch") == null)
            {
                _analytics.Event("game.session.start.first");
            }

            _zoomIn.Listen(ZoomIn);
            _zoomOut.Listen(ZoomOut);
            _sidePanel.Listen();
            _cameraManager.Listen();
            _locations.Listen();

            // Announcements start from the second recorded launch: a Total of 1 skips them, and 2
            // initializes them.
            if (_statistics.GetEntry("player.gameLaunch").Total >= 2)
            {
                _announce.Initialize();
            }

            // Until the stored "IsPermissionShow" flag is true the privacy window opens instead.
            // The cross-promo starter runs only on launches where that flag is already set.
            if (!_service.GetBool("IsPermissionShow"))
            {
                _transitions.Privacy.Fire();
            }
            else
            {                        
                _crossPromoWindowStarter.Start();
            }

            // Runs last because Focus fires the ZoomIn signal, whose handler was registered above.
            // "Raft" is the default when nothing has been zoomed into.
            _locations.Focus(_active != null ? _active.Uid : "Raft");
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _zoomIn.Unlisten(ZoomIn);
            _zoomOut.Unlisten(ZoomOut);
            _sidePanel.Unlisten();
            _cameraManager.Unlisten();
            _locations.Unlisten();
        }

        private void ZoomIn(ILocation location)
        {
            // A zoom request during a camera animation is dropped, not queued.
            if (_cameraManager.IsPlaying)
            {
                return;
            }

            _cameraManager.ZoomIn(location);
            // The zoom-out button is enabled only for returning players whose previous scene was
            // not "Splash".
            _cameraManager.ActiveZoomButton(!_playerManager.IsNewPlayer && _levelManager.LastScene != "Splash");
            _active = location;
            // Hiding the markers also makes MarkerManager ignore LookAt clicks until ZoomOut shows
            // them again.
            _locations.ShowMarkers(false);
            _active.Listen();
            _active.SetState(true);
            _eventPanel.Listen();
            _eventPanel.Open(location.Uid);
        }

        private void ZoomOut()
        {
            if (_cameraManager.IsPlaying)
            {
                return;
            }

            if (_active == null)
            {
                return;
            }

            _cameraManager.ZoomOut();
            _locations.ShowMarkers(true);
            _active.Unlisten();
            _active.SetState(false);
            _eventPanel.Hide();
            _eventPanel.Unlisten();
        }

        private void OnExitFromGame()
        {
            _exitFromGameManager.Show();
        }

        public void Dispose()
        {
        }

        public void Open(string panel)
        {
           
        }

        /// <summary>
        /// Holds window-opening signals; Privacy is taken from WindowsController for
        /// PrivacyUpdateManager when the container builds this object.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<Windows.PrivacyUpdateManager> Privacy;

            public Transitions(WindowsController window)
            {
                Privacy = window.Window<Windows.PrivacyUpdateManager>();
            }
        }
    }
}
