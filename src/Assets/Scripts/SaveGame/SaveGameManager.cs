/*
 * Loads, resets and saves a survival game session: player stats, raft buildings, inventory, quests
 * and timers. Load is the entry point and picks one path: sandbox start, brand-new player, normal
 * continue, respawn after death, or a jump to the GameOver scene. Save copies live PlayerStatus
 * values and world time into the shared PlayerJson, then has the player manager, characteristics
 * and statistics save. Tick calls Save every 15 real seconds, and saving also happens on level
 * unload and on quit. The static SandboxEnabled flag switches both Load and Save to their sandbox
 * behaviour.
 */
#region using directives

using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Garmerix;
using Containers.Controllers;
using Construct;
using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.Survival.GameOver;
using DG.Tweening;
using Installers;
using InteractableTutorial;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Observer;
using Observer.Interfaces;
using Other;
using Quests;
using Save.Models;
using Things.Models;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.MapEvents;
using Survival.Models;
using Survival.Player3d;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using Acme.Gui.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

#endregion

namespace Save
{
    public class SaveGameManager : ITickable
    {
        private readonly ContainersFactory _containers;
        private readonly Builder _builder;
        private readonly IDataService _dataService;
        private readonly Constructions _constructions;
        private readonly StartIngridients _startIngredients;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly StatisticsInc _statisticsInc;
        private readonly StatisticsManager _statisticsManager;
        private readonly StatusesSettings _statusesSettings;
        private readonly QuestManager _questManager;
        private readonly RegionQuestLineManager _regionQuestLine;
        private readonly InteractableTutorialManager _interactable;
        private readonly TutorialStepDone _tutorialStepDone;
        private readonly LevelManager _levelManager;
        private readonly ObserverManager _observerManager;
        private readonly WorldTimeManager _worldTimeManager;
        private readonly PlayerManager _playerManager;
        private readonly UnloadLevel _unLoadLevel;
        private readonly MapEventsManager _eventsManager;
        private readonly Pause _pause;
        private readonly ProcessesManager _processesManager;
        private readonly AnalyticsRaft _analytics;
        private readonly PlayerLevels _levels;
        private readonly PlayerStatus _playerStatus;
        private readonly ScoreItemsForGameOver _scoreItemsForGameOver;
        private readonly HealthRegenerationSettings _healthRegenerationSettings;
        private readonly Items _items;
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly Player3dView _player3DView;


        /// <summary>
        /// Realtime of the last save; it starts the 15-second autosave window that Tick checks and
        /// that Save and OnPause reset.
        /// </summary>
        private double _previous;

        /// <summary>
        /// The single player record this class reads and writes; Load fetches it from the player
        /// manager, so Save and the load helpers dereference it only after Load has run.
        /// </summary>
        private PlayerJson _playerJson;
        private Action _stepDone;
        private IObserverLite<float> _worldTime;
        private readonly IObserverLite<float> _totalPlayerTime;

        /// <summary>
        /// Read by Load and Save to choose the sandbox path.
        /// </summary>
        public static bool SandboxEnabled;

        public SaveGameManager(ContainersFactory containers, Builder builder, IDataService dataService,
            Constructions constructions, StartIngridients startIngredients, StatisticsAdd statisticsAdd,
            StatisticsInc statisticsInc, StatisticsManager statisticsManager, StatusesSettings statusesSettings,
            QuestManager questManager, RegionQuestLineManager regionQuestLine,
            InteractableTutorialManager interactable, TutorialStepDone tutorialStepDone,
            LevelManager levelManager, ObserverManager observerManager, WorldTimeManager worldTimeManager,
            PlayerManager playerManager, UnloadLevel unLoadLevel, MapEventsManager eventsManager,
            Pause pause, PlayerLevels levels, PlayerStatus playerStatus, ProcessesManager processesManager,
            AnalyticsRaft analytics, ScoreItemsForGameOver scoreItemsForGameOver, Items items,
            HealthRegenerationSettings healthRegenerationSettings, ICharacteristicManager characteristicsManager,
            Player3dView player3DView)
        {
            _containers = containers;
            _builder = builder;
            _dataService = dataService;
            _constructions = constructions;
            _startIngredients = startIngredients;
            _previous = Time.realtimeSinceStartup;
            _statisticsAdd = statisticsAdd;
            _statisticsInc = statisticsInc;
            _statisticsManager = statisticsManager;
            _statusesSettings = statusesSettings;
            _questManager = questManager;
            _interactable = interactable;
            _tutorialStepDone = tutorialStepDone;
            _levelManager = levelManager;
            _observerManager = observerManager;
            _worldTimeManager = worldTimeManager;
            _playerManager = playerManager;
            _unLoadLevel = unLoadLevel;
            _eventsManager = eventsManager;
            _pause = pause;
            _processesManager = processesManager;
            _analytics = analytics;
            _levels = levels;
            _playerStatus = playerStatus;
            _regionQuestLine = regionQuestLine;
            _scoreItemsForGameOver = scoreItemsForGameOver;
            _healthRegenerationSettings = healthRegenerationSettings;
            _items = items;
            _characteristicsManager = characteristicsManager;
            _player3DView = player3DView;

            // OnQuit is a static event, so Dispose must remove this handler or the event would
            // keep calling Save on a manager whose level is gone.
            SurvivalInstaller.OnQuit += SurvivalInstallerOnOnQuit;
            _worldTime = _observerManager.GetObserver<float>("WorldTime");
            _totalPlayerTime = _observerManager.GetObserver<float>("TotalPlayerTime");

            _unLoadLevel.Listen(Dispose);
            _pause.Listen(OnPause);
        }

        private void OnPause(bool paus)
        {
            // Backdates the last save by 15 seconds so the next Tick with any elapsed time saves.
            // For example, pausing at 100 s sets 85, and a tick at 100.02 s sees 15.02 > 15. The
            // flag is ignored, so pausing and unpausing act the same.
            _previous = Time.realtimeSinceStartup - 15f;
        }

        private void Dispose()
        {
            // Saves before unsubscribing, so leaving a level keeps the latest state.
            Save();
            _unLoadLevel.Unlisten(Dispose);
            _pause.Unlisten(OnPause);
            SurvivalInstaller.OnQuit -= SurvivalInstallerOnOnQuit;
        }

        private void SurvivalInstallerOnOnQuit()
        {
            Save();
        }

        public PlayerJson GetPlayer()
        {
            // Null before Load has run.
            return _playerJson;
        }

        private void SetPlayerOnFreePosition()
        {
            // Moving the player applies only in the Game scene and when a Movement component
            // exists; otherwise the stored position stays as it is.
            if (SceneManager.GetActiveScene().name != "Game")
            {
                return;
            }

            var movemenet = UnityEngine.Object.FindObjectOfType<Movement>();
            if (movemenet == null)
            {
                return;
            }

            // Takes a free ground section from the builder and stands the player one unit above
            // it.
            _playerJson.Position = _builder.GetFreeSectionAir(Air.Ground, Air.Center);
            movemenet.transform.position = _playerJson.Position + Vector3.up;
        }

        public void Save()
        {
            _builder.Save();
            // In sandbox mode only buildings are saved; player status, time and statistics are not
            // written.
            if (SandboxEnabled)
            {
                return;
            }

            // Copied into the shared record ahead of the save calls below.
            _playerJson.Health.Value = _playerStatus.Health.Value;
            _playerJson.Hunger.Value = _playerStatus.Hunger.Value;
            _playerJson.Thirst.Value = _playerStatus.Thirst.Value;

            _playerJson.Health.Step = _playerStatus.Health.CurrentAlertStep;
            _playerJson.Hunger.Step = _playerStatus.Hunger.CurrentAlertStep;
            _playerJson.Thirst.Step = _playerStatus.Thirst.CurrentAlertStep;

            _playerJson.Hunger.AdvTimer = _playerStatus.Hunger.TimerAdv;
            _playerJson.Thirst.AdvTimer = _playerStatus.Thirst.TimerAdv;
            _playerJson.Hunger.Timer = _playerStatus.Hunger.Timer;
            _playerJson.Thirst.Timer = _playerStatus.Thirst.Timer;

            _playerJson.CurrentWorldTime = _worldTime.Value;
            _playerJson.TotalPlayerTime = _totalPlayerTime.Value;

            _playerManager.Save();
            _characteristicsManager.Save();
            _statisticsManager.SaveLocal();
            _dataService.SetString("Save.Version", Application.version);
            // Restarts the autosave window, so a manual save also delays the next timed one.
            _previous = Time.realtimeSinceStartup;
        }

        public void Load()
        {
            // May be null; the sandbox branch needs an existing record, otherwise the normal
            // branch runs.
            _playerJson = _playerManager.GetPlayerJson();

            if (SandboxEnabled && _playerJson != null)
            {
                // sandbox
                CreateSandbox();
                // When no saved buildings load, a bare 3x3 raft is laid and the lottery box is
                // skipped.
                if (!_builder.Load())
                {
                    CreateStartingRaft(false);
                }

                // This save stores only buildings, because SandboxEnabled is set on this path.
                Save();
                SetPlayerOnFreePosition();

                // Level, name and Dublon carry over from the persisted record onto the fresh
                // sandbox player; without such a record, the values from CreateSandbox remain.
                var savedPlayerJson = _playerManager.LoadData();
                if (savedPlayerJson == null)
                {
                    return;
                }

                _playerJson.Level = savedPlayerJson.Level;
                _playerJson.Name = savedPlayerJson.Name;
                _playerJson.Dublon = savedPlayerJson.Dublon;
            }
            else
            {
                // normal
                _pause.Fire(false);
                if (_playerJson != null)
                {
                    // A previous NewGame or Video respawn clears every running process before the
                    // game resumes.
                    if (_playerJson.RespawnType == RespawnType.NewGame || _playerJson.RespawnType == RespawnType.Video)
                    {
                        _processesManager.RemoveAllProcesses();
                    }
                }

                // A new player gets a full reset, a fresh record and an immediate save, and Load
                // then returns early; Create sets the world time itself.
                if (_playerManager.IsNewPlayer)
                {
                    ClearAfterRespawn(RespawnType.NewGame);
                    Create();
                    Save();
                    return;
                }

                _playerManager.Load();
                _playerJson = _playerManager.GetPlayerJson();
                // A living player resumes from saved statuses and buildings. A dead one either
                // leaves for the GameOver scene, with no positioning or time set, or respawns by
                // the stored type.
                if (!_playerJson.IsDie)
                {
                    Loading();
                    _playerJson.RespawnType = RespawnType.None;
                }
                else
                {
                    switch (_playerJson.RespawnType)
                    {
                        case RespawnType.GameOver:
                            _levelManager.LoadScene("GameOver");
                            return;
                        default:
                            Respawn();
                            break;
                    }
                }

                // Runs after both the resume and respawn paths, so the player lands on a free
                // section and world time comes from the record.
                SetPlayerOnFreePosition();
                _worldTimeManager.SetTime(_playerJson);
            }
        }

        private void LoadStatuses()
        {
            // Maximum health comes from the level table, indexed by the record's Level.
            _playerStatus.Health.Maximum = _levels.Levels[_playerJson.Level].HitPoints;
            
            _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(-1);

            // A stored health of 0 counts as no saved status: health is filled to maximum, and
            // hunger and thirst take their Start values.
            if (_playerJson.Health.Value == 0)
            {
                _playerJson.Health.Value = _playerStatus.Health.Maximum;
                _playerJson.Hunger.Value = _playerStatus.Hunger.Start;
                _playerJson.Thirst.Value = _playerStatus.Thirst.Start;
            }
            
            _playerStatus.Health.SetValue(_playerJson.Health.Value);
            _playerStatus.Hunger.SetValue(_playerJson.Hunger.Value);
            _playerStatus.Thirst.SetValue(_playerJson.Thirst.Value);

            _playerStatus.Hunger.Timer = _playerJson.Hunger.Timer;
            _playerStatus.Thirst.Timer = _playerJson.Thirst.Timer;

            _playerStatus.Health.CurrentAlertStep = _playerJson.Health.Step;
            _playerStatus.Hunger.CurrentAlertStep = _playerJson.Hunger.Step;
            _playerStatus.Thirst.CurrentAlertStep = _playerJson.Thirst.Step;

            // A non-positive saved ad timer is replaced by a full Period; for example 0 gives
            // Period, while 12.5 stays 12.5.
            _playerStatus.Hunger.TimerAdv = _playerJson.Hunger.AdvTimer <= 0
                ? _playerStatus.Hunger.Period
                : _playerJson.Hunger.AdvTimer;
            _playerStatus.Thirst.TimerAdv = _playerJson.Thirst.AdvTimer <= 0
                ? _playerStatus.Thirst.Period
                : _playerJson.Thirst.AdvTimer;
        }

        private void Loading()
        {
            // Counts one game launch for each normal resume.
            _statisticsInc.Fire("player.gameLaunch");
            LoadStatuses();
            _builder.Load();
            _regionQuestLine.Load();
            _interactable.Load();

            // A lottery box is added only when the builder does not report one as built. It goes
            // at x 0, on the row of the player's saved z position truncated to an int.
            if (_builder.IsBuild("LotteryBox", 1))
            {
                return;
            }

            var construction = _constructions.Find("LotteryBox");
            CreateBuilding(construction, 0, (int) _playerJson.Position.z, Air.Center);
        }

        private void Respawn()
        {
            // RespawnType selects both the respawn settings and what ClearAfterRespawn wipes.
            var respawnType = _playerJson.RespawnType;

            _analytics.SendDeathEvent(_playerJson.Death, respawnType);
            var respawn = _statusesSettings.GetRespawn(respawnType);
            _playerStatus.Health.Maximum = _levels.Levels[_playerJson.Level].HitPoints;
            _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(-1);
            // Respawn health is a fraction of the new maximum, truncated; for example 0.5 of 120
            // gives 60. Hunger and thirst take the settings' values directly.
            var health = (int) (respawn.Health * _playerStatus.Health.Maximum);

            _playerStatus.Health.SetValue(health);
            _playerStatus.Hunger.SetValue(respawn.Hunger);
            _playerStatus.Thirst.SetValue(respawn.Thirst);

            _playerStatus.Hunger.Timer = 0;
            _playerStatus.Thirst.Timer = 0;
            _playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;
            _playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;

            // Clearing the death flag before the save at the end makes the next Load take the
            // normal resume path.
            _playerJson.IsDie = false;
            _playerJson.ToCharacteristic = true;

            _builder.Load();
            _regionQuestLine.Load();
            _interactable.Load();

            ClearAfterRespawn(respawnType);
            SetPlayerOnFreePosition();
            _statisticsInc.Fire("player.gameLaunch");
            // Persists the respawned state at once.
            Save();
        }

        private void ClearAfterRespawn(RespawnType type)
        {
            // Free, NewGame and Video each run their own inventory and chest clears, and NewGame
            // also drops two statistics entries. Any other type falls through to only the three
            // per-run counters below.
            switch (type)
            {
                case RespawnType.Free:
                    _scoreItemsForGameOver.ClearThingsInventory();
                    _scoreItemsForGameOver.ClearAllThingsChest();
                    break;
                case RespawnType.NewGame:
                    _scoreItemsForGameOver.ClearAllThingsInventory();
                    _scoreItemsForGameOver.ClearAllThingsChest();
                    _statisticsManager.ClearLocalEntry("island.arrived");
                    _statisticsManager.ClearLocalEntry("traveler.set.show");
                    break;
                case RespawnType.Video:
                    _scoreItemsForGameOver.ClearAfter5CellsInventory();
                    break;
            }
            
            _statisticsManager.ClearLocalEntry("player.gameTime");
            _statisticsManager.ClearLocalEntry("player.enemyKills");
            _statisticsManager.ClearLocalEntry("resource.collected.all");    
        }

        private void LoadSavedItems()
        {
            var belt = _containers.Cell(new Containers.Models.Storage.Settings {Uid = "Belt", Size = 5});
            var backpack = _containers.Cell(new Containers.Models.Storage.Settings {Uid = "Backpack", Size = 15});

            
            // idx becomes the first empty backpack cell, or stays 0 if every cell is full.
            // Starting items and then carried-over items go into consecutive cells from there.
            int idx = 0;
            foreach (var cell in backpack.Storage.Cells)
            {
                if (cell.Thing != null) continue;
                idx = Array.IndexOf(backpack.Storage.Cells, cell);
                break;
            }

            foreach (var item in _startIngredients.Backpack)
            {
                backpack.Put(idx++, item.Thing, item.Amount);
            }

            // Belt items go into cells in array order, starting at 0.
            for (var i = 0; i < _startIngredients.Belt.Length; i++)
            {
                var item = _startIngredients.Belt[i];
                belt.Put(i, item.Thing, item.Amount);
            }

            var equipment = _containers.Container(new Containers.Models.Storage.Settings {Uid = "Equipment", Size = 15});
            var bebra = _items.Get("ThatchPants");
            // Thatch pants go to equipment cell 2 and the shirt to cell 1, each only when not
            // already found in equipment, so repeat calls add no second copy.
            if (equipment.Find(bebra.Uid) == null) equipment.Cells[2].Put(bebra, 1);

            var bebra2 = _items.Get("ThatchShirt");
            if (equipment.Find(bebra2.Uid) == null) equipment.Cells[1].Put(bebra2, 1);

            _player3DView.UpdateCloth();

            // SavedItems on the new record starts empty; carried items go into the backpack rather
            // than this list.
            _playerJson.SavedItems = new List<Ingredient>();
            var savedPlayerJson = _playerManager.LoadData();
            if (savedPlayerJson == null)
            {
                return;
            }

            // Level and name carry over only when the persisted record has a SavedItems list,
            // while Dublon carries over whenever a persisted record exists.
            if (savedPlayerJson.SavedItems != null)
            {
                _playerJson.Level = savedPlayerJson.Level;
                _playerJson.Name = savedPlayerJson.Name;
                foreach (var item in savedPlayerJson.SavedItems)
                {
                    // Listed uids are dropped instead of being carried into the new game.
                    if (UnnecessaryThing(item.Thing.Uid))
                    {
                        continue;
                    }

                    backpack.Put(idx++, new ThingType(item.Thing.Uid), item.Amount);
                }
            }

            _playerJson.Dublon = savedPlayerJson.Dublon;
        }

        /*
         * Предметы, которые переносить не нужно
         */
        private bool UnnecessaryThing(string uid)
        {
            // Linear scan over a fixed list with exact, case-sensitive string comparison.
            var unnecessaryThings = new string[]
            {
                "PumpkinSeed", "Candle", "Pumpkin", "ChristmasToyStar", "ChristmasToyRed", "ChristmasToyYellow",
                "ChristmasToyBlue", "TreeCone", "Garland"
            };
            foreach (var thing in unnecessaryThings)
            {
                if (thing != uid) continue;

                return true;
            }

            return false;
        }

        /// <summary>
        /// As an ITickable this is polled each frame. It acts only after more than 15 real seconds
        /// since the last save, and then credits exactly 15 to player.gameTime, whatever the real
        /// gap was.
        /// </summary>
        public void Tick()
        {   
            

            if (Time.realtimeSinceStartup - _previous <= 15)
            {
                return;
            }

            _statisticsAdd.Fire("player.gameTime", 15);
            Save();
            SaveUseAtlases();
        }

        private void SaveUseAtlases()
        {
        }

        private void CreateBuilding(Construction f, int xPos, int zPos, Air orientation)
        {
            // Grid coordinates are 15 plus twice the cell position, while Position keeps the raw
            // cell. For example, xPos 1 and zPos 2 give X 17, Y 19 and Position (1, 0, 2). Each
            // section gets a new Guid uid.
            _builder.Create(new Section
            {
                Uid = Guid.NewGuid().ToString(),
                Element = f.Uid,
                X = 15 + 2 * xPos,
                Y = 15 + 2 * zPos,
                Z = 0,
                Position = new Vector3(xPos, 0, zPos),
                Orientation = orientation
            }, f);
        }

        public void CreateStartingRaft(bool withLotteryBox = true)
        {
            var construction = _constructions.Find("ThatchFoundation");

            // With the lottery box, saved buildings are loaded first; the sandbox path passes
            // false after its own builder.Load.
            if (withLotteryBox)
            {
                _builder.Load();
            }

            // Lays a 3x3 block of foundations at cells 0..2 on both axes.
            for (int xPos = 0; xPos < 3; xPos++)
            {
                for (int zPos = 0; zPos < 3; zPos++)
                {
                    CreateBuilding(construction, xPos, zPos, Air.Ground);
                }
            }

            if (!withLotteryBox)
            {
                return;
            }

            var construction2 = _constructions.Find("LotteryBox");
            // The lottery box sits on cell (0, 2), a corner of the foundation block.
            CreateBuilding(construction2, 0, 2, Air.Center);
        }

        /// <summary>
        /// Starts a new game from scratch. It resets tutorial and map events, reloads quests, and
        /// keeps the previous record's level (or 0). It then makes a fresh record with full health
        /// and Start values, starting and carried items, world time and the starting raft, and
        /// settles first-launch money.
        /// </summary>
        private void Create()
        {
            _interactable.Clear();
            _eventsManager.Clear();

            // Existing quests are cleared only when an earlier record exists; a first-time player
            // just loads them.
            if (_playerJson != null)
            {
                _questManager.Clear();
            }
            _questManager.Load();

            _regionQuestLine.Load();

            int levelId = 0;
            // Level survives the reset because it is read from the old record before Create
            // replaces it.
            if (_playerJson != null)
            {
                levelId = _playerManager.GetPlayerJson().Level;
            }

            _playerJson = _playerManager.Create();

            _playerStatus.Health.Maximum = _levels.Levels[levelId].HitPoints;
            _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(-1);

            _playerStatus.Health.SetValue(_playerStatus.Health.Maximum);
            _playerStatus.Hunger.SetValue(_playerStatus.Hunger.Start);
            _playerStatus.Thirst.SetValue(_playerStatus.Thirst.Start);

            // The Status entries are recreated with step 0; Save later fills their values from
            // PlayerStatus.
            _playerJson.Health = new Status {Step = 0};
            _playerJson.Hunger = new Status {Step = 0};
            _playerJson.Thirst = new Status {Step = 0};

            _playerStatus.Hunger.Timer = 0;
            _playerStatus.Thirst.Timer = 0;
            _playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;
            _playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;

            LoadSavedItems();
            _worldTimeManager.SetTime(_playerJson);
            CreateStartingRaft();

            var gameLaunch = _statisticsManager.Get("player.gameLaunch");
            // On the very first launch, with no local or global launch count, Dublon comes from
            // NewGameManager.Money when it is 0 or more, and Money is then set to -1 so it applies
            // once. Otherwise Dublon comes from StartDublons.
            if (gameLaunch == 0 &&
                _statisticsManager.GetGlobalEntry("player.gameLaunch") == null)
            {
                if (NewGameManager.Money < 0)
                {
                    _playerJson.Dublon = _startIngredients.StartDublons;
                }
                else
                {
                    _playerJson.Dublon = NewGameManager.Money;
                    NewGameManager.Money = -1;
                }

                var s = _statisticsManager.GetGlobalEntry("player.gameLaunch");
                if (s != null && s.Count > 0)
                {
                    DOVirtual.DelayedCall(0.5f, () => { _tutorialStepDone.Fire("Look"); });
                }
            }

            // Counted after the check above, so the first launch still sees a count of 0.
            _statisticsInc.Fire("player.gameLaunch");
        }

        /// <summary>
        /// Performs the same player reset as Create, keeping the level, but with no quests, items,
        /// starting raft or launch count; Load handles buildings and carry-over for the sandbox.
        /// </summary>
        private void CreateSandbox()
        {
            _interactable.Clear();
            _eventsManager.Clear();

            int levelId = 0;
            if (_playerJson != null)
            {
                levelId = _playerManager.GetPlayerJson().Level;
            }

            _playerJson = _playerManager.Create();

            _playerStatus.Health.Maximum = _levels.Levels[levelId].HitPoints;
            _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(-1);

            _playerStatus.Health.SetValue(_playerStatus.Health.Maximum);
            _playerStatus.Hunger.SetValue(_playerStatus.Hunger.Start);
            _playerStatus.Thirst.SetValue(_playerStatus.Thirst.Start);

            _playerJson.Health = new Status {Step = 0};
            _playerJson.Hunger = new Status {Step = 0};
            _playerJson.Thirst = new Status {Step = 0};

            _playerStatus.Hunger.Timer = 0;
            _playerStatus.Thirst.Timer = 0;
            _playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;
            _playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;

            _worldTimeManager.SetTime(_playerJson);
        }
    }
}
