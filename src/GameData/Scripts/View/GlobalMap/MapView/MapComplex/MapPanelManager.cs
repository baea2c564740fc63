/*
 * Runs the scrollable global map panel. Show turns on the pulse, subscribes to border, island and
 * anchor clicks, binds touchpad and button input, and moves the camera to the player. Touchpad
 * swipes move the camera, and moves are stopped at bounds derived from the generated map extents.
 * Clicks are ignored while any extra window is open. Otherwise they open the Radar station or
 * crafting, try an island visit, or open the anchor-swim window. Close removes the listeners and
 * fires OnBack, and it also runs when the player starts swimming to an island.
 */
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.Components;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Signals;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapPanelManager : IPanel
    {
        #region Public methods

        public MapPanelManager(MapPanelView01 view, MapIslandGenerator mapIslandGenerator,
            MapWindowManager mapWindowManager, OnBack onBack, OpenStation openStation,
            HudControlsManager hudControlsManager, GlobalMapManager globalMapManager, PlayerOnIsland playerOnIsland,
            Transitions transitions, WindowsController windowsController, UIMapMover uiMapMover)
        {
            _view = view;    //карта

            _mapIslandGenerator = mapIslandGenerator;
            _mapWindowManager = mapWindowManager;

            _onBack = onBack;
            _openStation = openStation;
            _hudControlsManager = hudControlsManager;

            _globalMapManager = globalMapManager;
            _playerOnIsland = playerOnIsland;

            _transitions = transitions;
            _windowsController = windowsController;

            _uiMapMover = uiMapMover;

            // Lets the generator move the panel's camera by calling the view's tweened move.
            _mapIslandGenerator.SetMoveCametaTo(_view.MoveToCameraPosition);
        }

        public string Uid
        {
            get { return "MapPanel"; }
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent); //отображаем карту
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Show()
        {
            _mapIslandGenerator.SetPulse();

            _mapWindowManager.Listen(OnBorderClick, OnIslandClick,
                OnAnchorClick); //подписывает на клики по якорям и островам
            _mapWindowManager.Show();
            // The flag keeps PlayerOnIsland from getting a second subscription when Show runs
            // again before Close.
            if (_playerOnIslandListen == false)
            {
                _playerOnIsland.Listen(PlayerSwimToIsland);
                _playerOnIslandListen = true;
            }

            _view.Listen(OnMoveX, OnMoveY);
            _view.Listen(Close, OnSettings);
            MoveToPlayerPosition();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Scale from touchpad delta to world units. A delta of 0.2 moves the camera 6.7 units.
        /// </summary>
        private const float SPEED_MOVE_CAMERA = 33.5f;

        private readonly MapPanelView01 _view;
        private readonly MapIslandGenerator _mapIslandGenerator;

        private readonly MapWindowManager _mapWindowManager;

        private readonly OnBack _onBack;
        private readonly OpenStation _openStation;
        private readonly HudControlsManager _hudControlsManager;
        private readonly GlobalMapManager _globalMapManager;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly Transitions _transitions;
        private readonly WindowsController _windowsController;
        private readonly UIMapMover _uiMapMover;

        private bool _playerOnIslandListen;

        /// <summary>
        /// The generator's far corner pulled inward by KoefBorder * SizeView, so the edge of the
        /// view does not pass the map border.
        /// </summary>
        private Vector2 MaxCoords
        {
            get
            {
                var borders = _mapIslandGenerator.MaxCoords();
                var cameraPosition = _uiMapMover.KoefBorder * _uiMapMover.SizeView;
                return borders - cameraPosition;
            }
        }

        /// <summary>
        /// The near corner pushed inward by the same margin as MaxCoords.
        /// </summary>
        private Vector2 MinCoords
        {
            get
            {
                var borders = _mapIslandGenerator.MinCoords();
                var cameraPosition = _uiMapMover.KoefBorder * _uiMapMover.SizeView;
                return borders + cameraPosition;
            }
        }

        /// <summary>
        /// Only the start of a swim (swim == true) closes the map. The index is not used.
        /// </summary>
        private void PlayerSwimToIsland(bool swim, Activities.Index index)
        {
            if (swim == false)
            {
                return;
             }

            Close();
        }

        /// <summary>
        /// A negative value moves the camera toward +x, because MoveCamera gets -value. Once the
        /// camera is at or past the max bound, a further push in that direction snaps it to the
        /// bound instead of moving it. A push back the other way is still allowed, and the min side
        /// works the same way. A single move can overshoot a bound slightly; the next push toward
        /// it snaps it back.
        /// </summary>
        private void OnMoveX(float value)
        {
            var maxSwipe = MaxCoords.x;
            var minSwipe = MinCoords.x;

            if (_view.GetCameraX() >= maxSwipe && value < 0f)
            {
                _view.SetCameraPosition(maxSwipe, _view.GetCameraY());
                return;
            }

            if (_view.GetCameraX() <= minSwipe && value > 0f)
            {
                _view.SetCameraPosition(minSwipe, _view.GetCameraY());
                return;
            }

            _view.MoveCamera(-value * SPEED_MOVE_CAMERA, 0f);
        }

        /// <summary>
        /// Same clamping as OnMoveX, on the y axis.
        /// </summary>
        private void OnMoveY(float value)
        {
            var maxSwipe = MaxCoords.y;
            var minSwipe = MinCoords.y;

            if (_view.GetCameraY() >= maxSwipe && value < 0f)
            {
                _view.SetCameraPosition(_view.GetCameraX(), maxSwipe);
                return;
            }

            if (_view.GetCameraY() <= minSwipe && value > 0f)
            {
                _view.SetCameraPosition(_view.GetCameraX(), minSwipe);
                return;
            }

            _view.MoveCamera(0f, -value * SPEED_MOVE_CAMERA);
        }

        private void MoveToPlayerPosition()
        {
            var point = _mapIslandGenerator.GetPlayerPosition();
            _view.MoveToCameraPosition(point);
        }

        /// <summary>
        /// The order is: input listeners off, then the player subscription removed, then OnBack
        /// fired. Show subscribes again the next time the panel opens.
        /// </summary>
        public void Close()
        {
            _view.UnlistenOnClose(); 

            if (_playerOnIslandListen)
            {
                _playerOnIsland.Unlisten(PlayerSwimToIsland);
                _playerOnIslandListen = false;
            }

            _onBack.Fire();  
        }

        private void OnSettings()
        {
            _transitions.Settings.Fire();
        }

        /// <summary>
        /// The region number is only logged. If a Radar station exists in the scene, the map closes
        /// and that station opens. Otherwise the map closes and crafting opens for "Radar".
        /// </summary>
        private void OnBorderClick(int region)
        {
            if (IsOneWindowOpened())
            {
                return;
            }

            Debug.Log("region =" + region);
            var stations = Object.FindObjectsOfType<UIStationComponent>();
            foreach (var station in stations)
            {
                if (station.Station.Equals("Radar"))
                {
                    Close();
                    _openStation.Fire(station);
                    return;
                }
            }

            Close();
            _hudControlsManager.OnCrafting("Radar");
            return;
        }

        private void OnIslandClick(Activities.Index index)
        {
            if (IsOneWindowOpened())
            {
                return;
            }

            Debug.Log("click on island " + index.Archipelago + "." + index.Island);
            _globalMapManager.TryVisitIsland(index);
        }

        /// <summary>
        /// With the map open, OpenWindows() is 2, so any count above 2 means another window is on
        /// top and the click should be ignored.
        /// </summary>
        private bool IsOneWindowOpened()
        {
            return _windowsController.OpenWindows() > 2; //_mapComplexManager = 1 //   _mapPanalManager = 2)
        }

        private void OnAnchorClick(int index)
        {
            if (IsOneWindowOpened())
            {
                return;
            }

            Debug.Log("Click on anchor = " + index);
            // Opens the AnchorSwimManager window, passing the clicked anchor number.
            _transitions.AnchorSwim.Fire(index);
        }

        #endregion


        #region Private methods to inspector

        /// <summary>
        /// Bundles the window-opening signals this panel fires. AnchorSwim takes an anchor number,
        /// and Settings opens the pause window.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AnchorSwimManager, int> AnchorSwim;
            public readonly OpenSignal<PauseManager> Settings;

            public Transitions(WindowsController windows)
            {
                AnchorSwim = windows.Window<AnchorSwimManager, int>();
                Settings = windows.Window<PauseManager>();
            }
        }

        #endregion
    }
}
