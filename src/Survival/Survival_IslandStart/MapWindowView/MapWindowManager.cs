/*
 * Opens and closes the map window, rebuilding the map from global map state each time it opens.
 * Show pauses the game and hides the sun, then fills the MapIslandGenerator with region sprites,
 * the player's position on the current trip, island markers and hint, island icons, and click
 * handlers. Listen must supply those handlers beforehand. While the window is open and the player
 * is sailing toward an anchor, Step moves the player along the trip and rebuilds everything once
 * that state ends. OnClose reverses Show.
 */
using System;
using global::Other;
using Spreadsheets.Stepables;
using Survival.Activities;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival01;
using Survival.Islands.Data;
using Acme.Gui.Signals;
using System.Linq;

namespace Survival.GlobalMap.MapView.MapWindowView
{
    public class MapWindowManager : IStepable
    {
        private readonly MapWindowView01 _view;
        private readonly Sun _sun;
        private readonly MapIslandGenerator _mapGenerator;
        private readonly Pause _pause;
        private readonly IslandsSystem _islandsSystem;
        private readonly IslandPrefabs _islandPrefabs;

        private readonly GlobalMapManager _globalMapManager;

        private Action<int> _onBorderClick;
        private Action<Index> _onIslandClick;
        private Action<int> _onAnchorClick;
        private bool _isWindowOpen;
        private bool _isSwimToAnchor;
        public bool IsPaused { get; private set; }

        public MapWindowManager(MapWindowView01 view, Sun sun, MapIslandGenerator mapGenerator, Pause pause, IslandsSystem islandsSystem, IslandPrefabs islandPrefabs, GlobalMapManager globalMapManager)
        {
            _view = view;
            _sun = sun;
            _mapGenerator = mapGenerator;
            _pause = pause;
            _islandsSystem = islandsSystem;
            _islandPrefabs = islandPrefabs;
            _globalMapManager = globalMapManager;
        }

        public void Show()
        {
            _pause.Fire(true);
            _sun.Show(false);

            _view.Show(true);

            ShowInitial();
            _isWindowOpen = true;
        }

        private void ShowInitial()
        {
            // Showing the generator first initializes the path, which the later anchor calls rely
            // on.
            _mapGenerator.Show(true);

            var currentAnchor = _globalMapManager.GetCurrentAnchor();
            // place holds an anchor number, not a place index; InstantMoveToAnchor and the island
            // lookup both take anchors.
            var place = GetEndPlace(currentAnchor);
            var shift = GetShift(currentAnchor);

            var openRegion = _globalMapManager.GetOpenRegion();
            SetAnchorsVisible(openRegion);
            _mapGenerator.InstantMoveToAnchor(place, shift);

            var islands = _islandsSystem.GetIslandsFromAnchor(place);
            var markerForShow = _mapGenerator.MarkerForIsland(islands);

            var isIslandVisited = markerForShow != null && _globalMapManager.IsIslandVisited(markerForShow.Uid);
            _mapGenerator.MarkerMigOn(islands, isIslandVisited);

            var visiableAnchors = _globalMapManager.GetAvailableAnchors();

            // Handlers are cleared here before anchors and islands are listened again further
            // down.
            _mapGenerator.Unlisten();
            
            // Anchor clicks are only wired while the player sits at an anchor, that is, when shift
            // is 0.
            if (shift == 0)
                _mapGenerator.ListenAnchors(_onAnchorClick, visiableAnchors);

            CreateIslands(place, shift);

            var forDiscover = _globalMapManager.GetAvailableToDiscoverRegions().ToList();

            var closed = _globalMapManager.GetCloseRegion();
            // Regions open to discovery are removed from the closed list, so they get the border
            // handler and sprite, while the remaining closed regions only trigger the camera hint.
            foreach (var fd in forDiscover)
            {
                closed.Remove(fd);
            }

            _mapGenerator.ListenAnchors(_onBorderClick, forDiscover);
            _mapGenerator.SetAnchorsForDiscover(forDiscover, closed);

            var state = _globalMapManager.GetPlayerState();
            _isSwimToAnchor = state == Position.ToAnchor;
        }


        public void Listen(Action<int> onBorderClick, Action<Index> onIslandClick, Action<int> onAnchorClick)
        {
            _onBorderClick = onBorderClick;
            _onIslandClick = onIslandClick;
            _onAnchorClick = onAnchorClick;
        }

        private bool IsOpen()
        {
            return _view.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Does nothing when the view is already inactive.
        /// </summary>
        public void OnClose()
        {
            if (!IsOpen())
                return;

            _isWindowOpen = false;
            _view.Show(false);
            _sun.Show(true);
            _pause.Fire(false);
            
            _mapGenerator.Show(false);
        }

        /// <summary>
        /// Island numbers are 1-based, while sprite and button slots are 0-based. An island is
        /// clickable only when it belongs to the current anchor, the player is docked there and the
        /// global map reports it as available.
        /// </summary>
        private void CreateIslands(int place, float shift)
        {
            var count = _mapGenerator.GetMaxIslands();
            for (var i = 0; i < count; i++)
            {
                var index = new Index(i + 1);
                var modelIsland = _islandsSystem.GetModelIsland(index);

                var mapIcon = _islandPrefabs.GetMapIcon(modelIsland.Type);
                if(mapIcon != null)
                    _mapGenerator.SetIslandSprite(i, mapIcon);
                _mapGenerator.ListenIslandButtons(_onIslandClick, i, modelIsland.Island, 
                    modelIsland.Anchor == place && shift == 0 && _globalMapManager.IsIslandAvailable(index));
            }
        }

        public void SetAnchorsVisible(System.Collections.Generic.List<int> visibleAnchors)
        {
            _mapGenerator.SetVisibleAnchors(visibleAnchors);
        }

        /// <summary>
        /// Picks the larger of the trip's two anchors: Start 2 with End 5 gives 5, and Start 5 with
        /// End 2 also gives 5.
        /// </summary>
        private int GetEndPlace(TripModel currentAnchor)
        {
            return currentAnchor.Start <= currentAnchor.End ? currentAnchor.End : currentAnchor.Start;
        }

        /// <summary>
        /// Start 2, End 5, Progress 0.3 gives 0.3, while Start 5, End 2, Progress 0.3 gives 0.7.
        /// </summary>
        private float GetShift(TripModel currentAnchor)
        {
            var shift = currentAnchor.Start >= currentAnchor.End ? 1f - currentAnchor.Progress : currentAnchor.Progress;
            return shift;
        }

        /// <summary>
        /// Works only while the window is open and the player is sailing to an anchor. A zero shift
        /// leaves the player in place, and once the state is no longer ToAnchor the whole map is
        /// rebuilt through ShowInitial.
        /// </summary>
        public void Step()
        {
            if (!_isWindowOpen) return;
            if (!_isSwimToAnchor) return;

            var currentAnchor = _globalMapManager.GetCurrentAnchor();
            var place = GetEndPlace(currentAnchor);
            var shift = GetShift(currentAnchor);

            if (shift != 0f)
                _mapGenerator.InstantMoveToAnchor(place, shift);
            var state = _globalMapManager.GetPlayerState();
            _isSwimToAnchor = state == Position.ToAnchor;
            if (!_isSwimToAnchor)
                ShowInitial();
        }
    }
}
