/*
 * Keeps and persists where the player is, as a saved PlayerPosition model with its anchor, island
 * and state. The private Position property is the single path for state changes, pushing each new
 * value to an observable registered with the ObserverManager and into the model. Most
 * state-changing methods save straight away, and standing on an anchor also asks the island
 * generator to build that anchor's islands. Building a radar switches the static island-visibility
 * flag on and rebuilds the islands.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Observer;
using Observer.Models;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Models;
using Quests.Signals;
using Acme.Gui.Managers;
using Quests;
using Acme.Gui.Controllers;
using LoadLevelManager.Signals;
using Installers;

namespace Survival.GlobalMap
{
    public class PlayerPositionManager
    {
        private string _saveKey;
        private PlayerPosition _playerPosition;
        private readonly IDataService _dataService;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly ConstructionCreate _constructionCreate;
        private readonly UnloadLevel _unloadLevel;
        private readonly QuestSignals _questSignals;

        private Observable<Position> _positionObserver = new Observable<Position>(nameof(PlayerPosition), true);
        
        /// <summary>
        /// Static, so it is shared by all instances and reset to false by every new manager.
        /// </summary>
        public static bool IsIslandVisible { get; private set; }
        public PlayerPosition PlayerPosition
        {
            // Loads on first read when nothing has been loaded yet.
            get
            {
                if (_playerPosition == null)
                {
                    Load();
                }
                return _playerPosition;
            }
            set => _playerPosition = value;
        }

        private Position Position
        {
            get => _positionObserver.Value;
            set
            {
                // Skipping equal values avoids re-notifying observers, and the model's State is
                // only written on a change.
                if (_positionObserver.Value == value)
                {
                    return;
                }

                _positionObserver.SetValue(value);
                PlayerPosition.State = value;
            }
        }

        public PlayerPositionManager(IDataService dataService, IslandsGenerator islandsGenerator, ObserverManager observerManager, 
            ConstructionCreate constructionCreate, UnloadLevel unloadLevel)
        {
            _dataService = dataService;
            _islandsGenerator = islandsGenerator;
            _saveKey = SettingsPrefs.GetKey(nameof(PlayerPositionManager));
            observerManager.RegisterObservable(ref _positionObserver);
            _constructionCreate = constructionCreate;
            _constructionCreate.Listen(CheckRadar);
            _unloadLevel = unloadLevel;
            _unloadLevel.Listen(Unlisten);

            IsIslandVisible = false;
        }

        private void Unlisten()
        {
            _constructionCreate.Unlisten(CheckRadar);
            _unloadLevel.Unlisten(Unlisten);
        }

        private void Save()
        {
            _dataService.SetObject(_saveKey, _playerPosition);
        }

        /// <summary>
        /// A saved anchor state with a non-zero anchor is re-entered through StandToAnchor, which
        /// saves and rebuilds islands. With no save, a fresh model is written. The observable is
        /// synced to the model's state last.
        /// </summary>
        public void Load()
        {
            if (_dataService.Has(_saveKey))
            {
                _playerPosition = _dataService.GetObject<PlayerPosition>(_saveKey);
                if (_playerPosition.State == Position.Anchor && _playerPosition.Anchor != 0)
                {
                    StandToAnchor(_playerPosition.Anchor);
                }
            }
            else
            {
                Clear();
            }

            Position = PlayerPosition.State;
        }

        public void Clear()
        {
            PlayerPosition = new PlayerPosition();
            Save();
        }
        
        /// <summary>
        /// Reacts only to the building named "Radar". Standing on the current anchor again rebuilds
        /// its islands now that they are visible.
        /// </summary>
        private void CheckRadar(string building)
        {
            if (building != "Radar")
            {
                return;
            }

            IsIslandVisible = true;
            StandToAnchor(PlayerPosition.Anchor);
            Save();
        }

        public void StandToAnchor(int anchor)
        {
            PlayerPosition.Anchor = anchor;
            Position = Position.Anchor;

            Save();
            _islandsGenerator.CreateIslandsForAnchor(anchor);
        }

        public void MoveToIsland(Activities.Index island)
        {
            PlayerPosition.Island = island;
            Position = Position.ToIsland;
            Save();
        }
        
        public void VisitIsland(Activities.Index island)
        {
            PlayerPosition.Island = island;
            Position = Position.Island;
            Save();
        }

        /// <summary>
        /// True only in the ToAnchor state, while a trip toward an anchor runs.
        /// </summary>
        public bool InTrip()
        {
            return Position == Position.ToAnchor;
        }

        public Position GetState()
        {
            return Position;
        }

        public int GetAnchor()
        {
            return PlayerPosition.Anchor;
        }

        public void StartTrip()
        {
            Position = Position.ToAnchor;
            Save();
        }

        /// <summary>
        /// Returns the state to Anchor without changing the stored anchor id.
        /// </summary>
        public void BackToRaft()
        {
            Position = Position.Anchor;
            Save();
        }
    }
}
