/*
 * Runs the in-game control HUD. It turns button presses into window openings, replace mode,
 * activity use and screen-state changes, and it gates each press on flags that signal listeners
 * keep current: shark attack, swimming, pause, replace, activity use and island. The constructor
 * subscribes to level-unload, pause, quest and belt-hide signals, which only UnloadLevel removes.
 * Listen and Unlisten add and remove a second set of subscriptions, guarded by _listen. Quest-step
 * signals drive button and marker flashing through StartFlashing. Step redraws button visibility
 * and action icons, and reading IsPaused also advances the dublon countdown.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Joys;
using Acme.Joys.JoysAdditionals;
using Acme.Localization.Controllers;
using DefaultNamespace;
using DefaultNamespace.Survival;
using DefaultNamespace.Survival.StopTraining;
using DG.Tweening;
using Drawers;
using Construct.Replace;
using Construct.Replace.Signals;
using Containers;
using Containers.Models;
using Quests;
using Observer;
using Observer.Interfaces;
using Observer.Models;
using Quests.Signals;
using Survival.Activities;
using Survival.Drawers;
using Survival.Models;
using Survival.Signals;
using Zenject;
using LoadLevelManager.Signals;
using Statistics;
using Statistics.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Markers;
using Save;
using Save.Models;
using Spreadsheets.Stepables;
using Survival;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.Supports.Services;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.PhotoMode;
using Survival.Views.UIView;
using Object = UnityEngine.Object;

namespace Survival.Windows.Panels
{
    public class HudControlsManager : IHud, IStepable, IPanel
    {
        /// <summary>
        /// Holds one open signal per window the HUD can open, each taken from the
        /// WindowsController. The button handlers below fire them, and the two-type ones carry an
        /// argument such as the crafting item or the backpack tab.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PauseManager> Pause;
            public readonly OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;
            public readonly OpenSignal<PhotoModeManager> Photo;
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<ExitFromGameManager> ExitFromGame;
            public readonly OpenSignal<BackToRaftPopupManager> BackToRaft;
            public readonly OpenSignal<MapComplexManager> MapWindow;
            public readonly OpenSignal<VideoForDublonsManager, ItemsPurchasePopupManager.Data> OpenDublon;
            public readonly OpenSignal<SuperboxManager, SuperboxManager.SuperboxWindowValue> Superbox;

            public Transitions(WindowsController window)
            {
                Pause = window.Window<PauseManager>();
                Crafting = window.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
                Photo = window.Window<PhotoModeManager>();
                Backpack = window.Window<BackpackManager, string>();
                ExitFromGame = window.Window<ExitFromGameManager>();
                BackToRaft = window.Window<BackToRaftPopupManager>();
                MapWindow = window.Window<MapComplexManager>();
                OpenDublon = window.Window<VideoForDublonsManager, ItemsPurchasePopupManager.Data>();
                Superbox = window.Window<SuperboxManager, SuperboxManager.SuperboxWindowValue>();
            }
        }

        /// <summary>
        /// Chooses the action button that OnPressButton presses. Active uses the last belt index
        /// accepted in OnPress, First uses index 0 and Second uses index 1.
        /// </summary>
        public enum TypeButtons
        {
            Active,
            First,
            Second
        }

        private readonly JoysPlayer _player;
        private readonly UIHudControlsPanel _view;
        private readonly AnalyticsManager _analytics;
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _screenState;
        private readonly Swimming _onSwimming;
        private readonly AddSpecialItem _addSpecial;
        private readonly RemoveSpecialItem _removeSpecial;
        private readonly AdvertiseShow _advertise;
        private readonly LocalizationManager _localization;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly StatisticsManager _statisticsManager;
        private readonly LockInput _lockInput;
        private readonly Acme.Gui.Signals.Pause _pauseInGame;
        private readonly Acme.Gui.Signals.SharkAttacked _sharkAttacked;
        private readonly EventMessage _eventMessage;
        private readonly MovementController _movement;
        private readonly UnloadLevel _unloadLevel;
        private readonly ReplaceSignals _replaceSignals;
        private readonly QuestSignals _questStart;
        private readonly QuestDone _questDone;
        
        
        /// <summary>
        /// True only after every per-session subscription in Listen has succeeded, so repeated
        /// Listen or Unlisten calls do not subscribe or unsubscribe twice.
        /// </summary>
        private bool _listen;
        
        /// <summary>
        /// OnAddSpecial sets this when a "Dublon" arrives, and DubliChestClose clears it. While it
        /// is true, DublonTick counts down toward _dublonTimeOut.
        /// </summary>
        private bool _dublonActive;
        private DateTime _dublonTimeOut;
        private bool _firstChest;

        private bool _isSwim;
        private bool _isPauseInGame;
        private ScreenState _opened;
        private SaveGameManager _saveGame;
        private bool _isSharkAttacked;
        private bool _isPlayerOnIsland;
        private Index _currentIslandIndex;
        private bool _isReplace;

        /// <summary>
        /// Registered with the ObserverManager in the constructor, so assigning _state publishes
        /// the value through SetValue as well as storing it.
        /// </summary>
        private Observable<ScreenState> _observableScreenState = new Observable<ScreenState>("ScreenState", true);

        private ScreenState _state
        {
            get => _observableScreenState.Value;
            set => _observableScreenState.SetValue(value);
        }

        /// <summary>
        /// Registered with the ObserverManager like the screen state. Here it is only read, as a
        /// gate in OnPhoto, OnReplace, OnPause, OnBackpack and OnCrafting.
        /// </summary>
        private Observable<bool> _observableIsUseActivity = new Observable<bool>("UseActivity", true);

        private bool _isUseActivity
        {
            get => _observableIsUseActivity.Value;
            set => _observableIsUseActivity.SetValue(value);
        }

        private string _selectorItem;
        private string _markerName;
        private Quest _currentQuest;
        private int _currentQuestStep;
        private int _countDublon;
        private long _pauseForStep;
        private bool _isStopPressing;
        private readonly QuestsDatabase _quests;
        private readonly UIHudMarkerView _markerView;
        private readonly StopTrainingManager _stopTrainingManager;
        private readonly ItemGenerator _itemGenerator;
        private readonly QuestManager _questManager;
        private readonly IStorage _belt;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly PressButton _pressButton;
        private readonly ActivityController _activityController;
        private int _currentActiveButton;
        private IObserverLite<ReplaceCondition> _replaceCondition;

        /// <summary>
        /// Stores the dependencies, registers both observables by ref and subscribes the lifetime
        /// listeners. It then initialises the activity controller with the view's action-button
        /// count and the belt storage, which SetActionButtonIcons later indexes.
        /// </summary>
        public HudControlsManager(UIHudControlsPanel view,
            JoysPlayerSettings playerSettings,
            AnalyticsManager analytics,
            Swimming onSwimming,
            Transitions transitions,
            ScreenStateChange screenState,
            SaveGameManager saveGame,
            AddSpecialItem getSpecial, RemoveSpecialItem useSpecial, AdvertiseShow advertise,
            LocalizationManager localization, StatisticsAdd statisticsAdd, StatisticsManager statisticsManager
            , ObserverManager observerManager, ScreenMessage addItemToScreen, LockInput lockInput, MovementController movement,
            UnloadLevel unloadLevel, Acme.Gui.Signals.Pause pauseInGame, Acme.Gui.Signals.SharkAttacked sharkAttacked, EventMessage eventMessage
            , ReplaceSignals replaceSignals, PlayerOnIsland playerOnIsland, QuestSignals questStart, QuestDone questDone
            , QuestsDatabase quests, UIHudMarkerView markerView, StopTrainingManager stopTrainingManager, ItemGenerator itemGenerator,
            QuestManager questManager, [Inject(Id = "belt")] IStorage belt, HideBeltBar onHideBeltBar, PressButton pressButton,
            ActivityController activityController)
        {
            _view = view;
            _player = playerSettings.Joys;
            _analytics = analytics;
            _onSwimming = onSwimming;
            _transitions = transitions;
            _screenState = screenState;
            _saveGame = saveGame;
            _addSpecial = getSpecial;
            _removeSpecial = useSpecial;
            _advertise = advertise;
            _localization = localization;
            _statisticsAdd = statisticsAdd;
            _statisticsManager = statisticsManager;
            _lockInput = lockInput;
            _pauseInGame = pauseInGame;
            _sharkAttacked = sharkAttacked;
            _eventMessage = eventMessage;
            _movement = movement;
            _unloadLevel = unloadLevel;
            _replaceSignals = replaceSignals;
            _questStart = questStart;
            _questDone = questDone;
            _quests = quests;
            _markerView = markerView;
            _stopTrainingManager = stopTrainingManager;
            _itemGenerator = itemGenerator;
            _questManager = questManager;
            _belt = belt;
            _onHideBeltBar = onHideBeltBar;
            _pressButton = pressButton;
            _activityController = activityController;
            
            observerManager.RegisterObservable(ref _observableIsUseActivity);
            observerManager.RegisterObservable(ref _observableScreenState);

            _replaceCondition = observerManager.GetObserver<ReplaceCondition>("ReplaceCondition");

            addItemToScreen.Listen(_view.ShowItemGet);
            _unloadLevel.Listen(UnloadLevel);
            _pauseInGame.Listen(PauseInGame);
            
            _replaceSignals.InitReplace.Listen(OnInitReplace);
            _replaceSignals.ResetReplace.Listen(OnResetReplace);
            _replaceSignals.CraftBuilding.Listen(OnInitReplace);

            playerOnIsland.Listen(ChangePlacePlayer);
            _questStart.QuestStepStart.Listen(OnQuestStart);
            _questDone.Listen(OnQuestDone);
            _onHideBeltBar.Listen(OnHideBelt);


            // Quest progress is loaded only when the "player.gameLaunch" statistic is above zero
            // or a global entry for it exists.
            if (_statisticsManager.Get("player.gameLaunch") > 0 ||
                _statisticsManager.GetGlobalEntry("player.gameLaunch") != null)
            {
                _questManager.Load();
            }

            observerManager.GetObserver<Position>("PlayerPosition").Update += ChangePlayerPosition;
            _activityController.Init(_view.GetAmountActionButtons(), belt);
        }

        /// <summary>
        /// Hides the photo button while the observed player position is Island.
        /// </summary>
        private void ChangePlayerPosition(Position position)
        {
            _view.VisiblePhotoButton(position != Position.Island);
        }


        #region IPanel

        public string Uid => "Controls";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// ShowSwimAnchor runs before the guard, so every call shows the anchor even when already
        /// listening.
        /// </summary>
        public void Listen()
        {
            ShowSwimAnchor(true);
            if (_listen)
                return;

            try
            {
                // Subscribes the view before firing None, so the view receives the reset state.
                _screenState.Listen(_view.OnScreenStateChange);

                _state = ScreenState.None;
                _screenState.Fire(_state);

                _lockInput.Listen(OnPlayerLookAt);
                // Binds the HUD buttons. Unlisten later releases them through _view.Unlisten.
                EnableMovement();

                _onSwimming.Listen(OnSwimming);
                _addSpecial.Listen(OnAddSpecial);
                _statisticsAdd.Listen(OnStatisticsAdd);
                _sharkAttacked.Listen(OnSharkAttacked);
                _pressButton.Listen(OnPressButton);

                // If a ZenjectException is thrown earlier in this block, the flag stays false and
                // Reload is not subscribed, so a later Listen retries.
                _listen = true;
                ArmsDrawer.Reload += StartReload;
            }
            catch (ZenjectException e)
            {
                Debug.LogError("[Raft] Error repeated listen");
                Debug.LogError(e.Message);
            }

            // Runs even when already listening. With false, only the craft-button part of
            // StartFlashing runs, and only for "Quest14", apart from clearing the home flash
            // off-island.
            StartFlashing(false);
        }

        /// <summary>
        /// Reverses Listen. _view.Unlisten drops the button callbacks that EnableMovement attached.
        /// </summary>
        public void Unlisten()
        {
            if (!_listen)
                return;

            try
            {
                _lockInput.Unlisten(OnPlayerLookAt);
                _view.Unlisten();
                _screenState.Unlisten(_view.OnScreenStateChange);

                _onSwimming.Unlisten(OnSwimming);
                _addSpecial.Unlisten(OnAddSpecial);
                _statisticsAdd.Unlisten(OnStatisticsAdd);
                _sharkAttacked.Unlisten(OnSharkAttacked);
                _pressButton.Unlisten(OnPressButton);

                _listen = false;
                ArmsDrawer.Reload -= StartReload;
            }
            catch (ZenjectException e)
            {
                Debug.LogError("[Raft] Error repeated unlisten");
                Debug.LogError(e.Message);
            }
        }

        /// <summary>
        /// Handler for the static ArmsDrawer.Reload event, so it can run while the view is gone. In
        /// that case it returns early.
        /// </summary>
        public void StartReload(float delay)
        {
            if (_view == null || _view.gameObject == null)
                return;

            _view.StartReload(delay);
        }

        /// <summary>
        /// Acts only on names with at least three dot-separated parts that start "show.damage". For
        /// example, "show.damage.x" with count 12.7 shows 12, because the cast truncates.
        /// </summary>
        private void OnStatisticsAdd(string name, double count)
        {
            var split = name.Split('.');
            if (split.Length < 3)
                return;
            if (split[0] == "show" && split[1] == "damage")
            {
                _view.ShowEnemyDamage((int) count);
            }
        }

        /// <summary>
        /// Level teardown. It removes the per-session subscriptions through Unlisten, then the
        /// lifetime listeners that the constructor added for unload, pause, quest start, quest done
        /// and belt hiding.
        /// </summary>
        private void UnloadLevel()
        {
            Unlisten();
            _unloadLevel.Unlisten(UnloadLevel);
            _pauseInGame.Unlisten(PauseInGame);
            _questStart.QuestStepStart.Unlisten(OnQuestStart);
            _onHideBeltBar.Unlisten(OnHideBelt);
            _questDone.Unlisten(OnQuestDone);
        }

        private void PauseInGame(bool pause)
        {
            _isPauseInGame = pause;
        }

        /// <summary>
        /// The island flag and index feed OnMap, OnQuestStart, StartFlashing and
        /// IsNeedlevelForReplace.
        /// </summary>
        private void ChangePlacePlayer(bool playerOnIsland, Index index)
        {
            _isPlayerOnIsland = playerOnIsland;
            _currentIslandIndex = index;
        }

        private void ShowSwimAnchor(bool show)
        {
            _view.ShowSwimAnchor(show);
        }

        #endregion

        #region OpenWindow

        /// <summary>
        /// Opens crafting on the quest's Build item, which StartFlashing stored in _selectorItem.
        /// The craft flash is cleared even when OnCrafting(string) returns early for swimming,
        /// pause or activity use.
        /// </summary>
        private void OnCrafting()
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            OnCrafting(_selectorItem);
            _view.SelectCraftButton(false);
        }

        /// <summary>
        /// Photo mode is blocked while placing in replace mode or using an activity.
        /// </summary>
        private void OnPhoto()
        {
            if (_isReplace || _isUseActivity)
                return;
            _transitions.Photo.Fire();
        }

        public void SetInteractable(string uid)
        {
            _view.SetInteractable(uid);
        }

        //OnMap
        public void OnMap()
        {
            // The checks run in order. A shark attack shows the alert. Being on an island by the
            // movement controller opens the back-to-raft popup instead. The island flag or replace
            // mode blocks the press. Only then does the map level check decide whether the map
            // opens.
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }

            if (IsNeedlevelForHome())
            {
                OnHome();
                return;
            }

            if (_isPlayerOnIsland || _isReplace)
            {
                return;
            }

            if (!IsNeedLevelForMap()) return;
            
            _view.SelectMapButton(false);
            _analytics.Event("game.map", new Dictionary<string, int> {{"open", 1}});
            _transitions.MapWindow.Fire();
        }

        private void OnHome()
        {
            _transitions.BackToRaft.Fire();
            _view.SelectHomeButton(false);
        }

        /// <summary>
        /// With stop-training active, all flashing is cleared. A quiet quest or an out-of-range
        /// step clears the current quest, so StartFlashing then clears everything too. On an
        /// island, a step that is not of Island type, or whose parameter differs from the current
        /// island's uid, flashes the home button and skips StartFlashing. For example, an Island
        /// step whose parameter equals that uid falls through to StartFlashing(true).
        /// </summary>
        private void OnQuestStart(string questName, int step)
        {
            if (_stopTrainingManager.IsStop)
            {
                DisableAllFlashing();
                return;
            }

            _currentQuest = _quests.Get(questName);
            _currentQuestStep = step;
            if (_currentQuest.Quiet || step >= _currentQuest.QuestTypes.Count)
            {
                _currentQuest = null;
                _currentQuestStep = -1;
            }
            else
            if (_isPlayerOnIsland)
            {
                if (_currentQuest.QuestTypes[step].Type != Quest.Type.Island)
                {
                    _view.SelectHomeButton(true);
                    return;
                }

                if (_currentQuest.QuestTypes[step].Parameter != _currentIslandIndex.GetUid())
                {
                    _view.SelectHomeButton(true);
                    return;
                }
            }

            StartFlashing(true);
        }

        /// <summary>
        /// Drives the HUD hints from the current quest step, and any invalid state clears them all.
        /// With all set, it selects the step's marker for BuildInStation steps and flashes the map
        /// for Island or Anchor steps. A Build step off-island flashes the craft button and stores
        /// its parameter for OnCrafting(). Any other type clears both.
        /// </summary>
        public void StartFlashing(bool all = true)
        {
            if(!_isPlayerOnIsland)
                _view.SelectHomeButton(false);
            if (_currentQuest == null || _currentQuestStep < 0 ||
                _currentQuestStep >= _currentQuest.QuestTypes.Count || _stopTrainingManager.IsStop)
            {
                DisableAllFlashing();
                return;
            }
            var type = _currentQuest.QuestTypes[_currentQuestStep].Type;

            if (all)
            {
                MarkerSelect(_currentQuest.QuestTypes[_currentQuestStep].Parameter, type == Quest.Type.BuildInStation);
                _view.SelectMapButton(type == Quest.Type.Island || type == Quest.Type.Anchor);
            }

            if (all || _currentQuest.Uid == "Quest14")
            {
                if (type == Quest.Type.Build && !_isPlayerOnIsland)
                {
                    _view.SelectCraftButton(true);
                    _selectorItem = _currentQuest.QuestTypes[_currentQuestStep].Parameter;
                }
                else
                {
                    _view.SelectCraftButton(false);
                    _selectorItem = string.Empty;
                }
            }
        }

        private void DisableAllFlashing()
        {
            _selectorItem = string.Empty;
            MarkerSelect(string.Empty, false);
            _view.SelectCraftButton(false);
            _view.SelectMapButton(false);
            _view.SelectHomeButton(false);
        }

        public void HideMapButtonFlash()
        {
            _view.SelectMapButton(false);
        }

        /// <summary>
        /// When showing, it first deselects the previous marker, then selects the text before the
        /// first comma. For example, "Forge,2" selects "Forge". Hiding deselects the remembered
        /// name but keeps it for the next show.
        /// </summary>
        private void MarkerSelect(string marker, bool show)
        {
            if (show)
            {
                _markerView.SelectMarker(_markerName, false);
                var split = marker.Split(',');
                _markerName = split[0];
                _markerView.SelectMarker(_markerName, true);
            }
            else
                _markerView.SelectMarker(_markerName, false);
        }

        /// <summary>
        /// Clearing the quest makes StartFlashing take its invalid path, which turns every flash
        /// off.
        /// </summary>
        private void OnQuestDone(string questName)
        {
            _currentQuest = null;
            StartFlashing(true);
        }

        /// <summary>
        /// Passes the current quest, which is null whenever no unquiet step is active.
        /// </summary>
        public void StartStopTraining()
        {
            _stopTrainingManager.Start(_currentQuest);
        }

        /// <summary>
        /// The map button needs all four: the island is visible, the player is not on an island by
        /// the movement controller, sandbox mode is off, and EventQuestStarter.RETURN_FROM_ISLAND
        /// is true.
        /// </summary>
        private bool IsNeedLevelForMap()
        {
            return PlayerPositionManager.IsIslandVisible && !_movement.IsOnIsland() && !SaveGameManager.SandboxEnabled &&
                   EventQuestStarter.RETURN_FROM_ISLAND;
        }

        /// <summary>
        /// The home button shows while the movement controller reports the player on an island and
        /// the in-game pause is off.
        /// </summary>
        private bool IsNeedlevelForHome()
        {
            return _movement.IsOnIsland() && !_isPauseInGame;
        }

        private bool IsNeedlevelForReplace()
        {
            // Uses the flag from the PlayerOnIsland signal, not the movement controller.
            return !_isPlayerOnIsland;
        }

        /// <summary>
        /// The LockInput handler detaches the button callbacks, then rebinds them after the given
        /// seconds. The true argument makes the DOTween delay ignore Unity's time scale, so input
        /// returns even while time is scaled to zero.
        /// </summary>
        private void OnPlayerLookAt(float time)
        {
            _view.Unlisten();

            DOVirtual.DelayedCall(time, EnableMovement, true);
        }

        private void EnableMovement()
        {
            // The order of the callbacks here must match the parameter order of the view's Listen
            // method.
            _view.Listen(_player, OnPause, OnPhoto, OnMap, OnBackpack, OnCrafting, OnPress, OnDubli, OnReplace, OnExitGame);
        }

        //OnReplace
        private void OnReplace()
        {
            // Enters replace mode only when the observed ReplaceCondition is None. This class's
            // own OnInitReplace listener then hides the buttons.
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            if (_isSwim || _isUseActivity)
                return;
            if (_replaceCondition.Value == ReplaceCondition.None)
                _replaceSignals.InitReplace.Fire();
            
        }

        /// <summary>
        /// Also bound to CraftBuilding. While _isReplace is true, OnMap and OnPhoto do nothing, and
        /// OnBackpack and OnCrafting fire ResetReplace first.
        /// </summary>
        private void OnInitReplace()
        {
            _isReplace = true;
            _view.ShowActionButtons(false);
            _view.ShowAroundButtons(false);
        }
        
        private void OnResetReplace()
        {
            _isReplace = false;
            _view.ShowActionButtons(true);
            _view.ShowAroundButtons(true);
        }


        /// <summary>
        /// Only "Dublon" items count. The first chest is when no "player.collected.dublon" entry
        /// exists or its total is 0, and only then is the description shown. The button stays up
        /// for two minutes of wall-clock time.
        /// </summary>
        private void OnAddSpecial(string obj)
        {
            if (obj != "Dublon")
                return;

            var entry = _statisticsManager.GetEntry("player.collected.dublon");
            _firstChest = entry == null || entry.Total == 0;
            _dublonActive = true;
            _dublonTimeOut = DateTime.Now.AddMinutes(2);
            _view.SetDublonButton(true);

            if (_firstChest)
                _view.ShowDublonDescription();
        }

        //OnDubli
        private void OnDubli()
        {
            // Opens the superbox chest window and passes DubliChestClose inside the window value
            // to be called on close.
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            if (_isPauseInGame)
                return;

            var data = new Dictionary<string, object> {{"button", "click"}};
            _analytics.Event("special.item.dublon", data);
            _transitions.Superbox.Fire(
                new SuperboxManager.SuperboxWindowValue(SuperboxManager.TypeSuperbox.Chest, DubliChestClose));
        }

        private void DubliChestClose()
        {
            _dublonActive = false;
            _view.SetDublonButton(false);
        }

        //OnPause
        private void OnPause()
        {
            // Publishes the Pause state before opening the window. OnExitGame then refuses to run
            // until Listen resets the state to None.
            if (_isUseActivity)
                return;
            _state = ScreenState.Pause;
            _screenState.Fire(_state);
            _transitions.Pause.Fire();
        }

        //OnBackpack
        private void OnBackpack()
        {
            // Shark attack shows the alert. Activity use, swimming or pause blocks the press.
            // Replace mode is cancelled before the inventory opens.
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            if (_isUseActivity || _isSwim || _isPauseInGame)
                return;

            if (_isReplace)
                _replaceSignals.ResetReplace.Fire();

            _state = ScreenState.Backpack;
            _screenState.Fire(_state);
            _transitions.Backpack.Fire("InventoryInfoNEW");
        }

        //OnCrafting
        public void OnCrafting(string item)
        {
            // Uses the same gates as OnBackpack. CraftOpen below applies none of them, so callers
            // that need them go through this method.
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            if (_isUseActivity || _isSwim || _isPauseInGame )
                return;

            if(_isReplace)
                _replaceSignals.ResetReplace.Fire();

            CraftOpen(item);
        }

        public void CraftOpen(string item)
        {
            // Sets the Crafting state, publishes it and opens the crafting window with the item as
            // its initial selection.
            _state = ScreenState.Crafting;
            _screenState.Fire(_state);
            _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue(item));
        }
        #endregion

        /// <summary>
        /// Per-tick refresh. Button visibility follows the three level checks, then the action
        /// slots are redrawn.
        /// </summary>
        public void Step()
        {
            _view.ShowButtons(IsNeedLevelForMap(), IsNeedlevelForHome(), IsNeedlevelForReplace());
            SetActionButtonIcons();
        }

        /// <summary>
        /// Loops over the view's button count, so the icons and uses arrays must have at least that
        /// many entries. An empty icon shows a numbered default; for example, slot 1 gets
        /// "icon_button_02" with uses false and durability 0. Blink and ammo apply only to button
        /// 0.
        /// </summary>
        private void SetActionButtonIcons()
        {
            var icons = _activityController.GetActiveIcons();
            var uses = _activityController.GetUses();
            var blink = _activityController.IsBlinkingIcon();
            for (int i = 0; i < _view.GetAmountActionButtons(); i++)
            {
                if (string.IsNullOrEmpty(icons[i]))
                    _view.SetAction(i, $"icon_button_0{i + 1}", false, 0);
                else
                    _view.SetAction(i, icons[i], uses[i], _activityController.GetDurability(i));
            }

            _view.SetBlink(0, blink);
            _view.SetAmmo(0, _activityController.GetAmountAmmo());
        }

        /// <summary>
        /// Driven from the IsPaused getter, not from Step. With 95 s left it shows "01:35". Once
        /// the whole seconds left reach 0, for example at 0.9 s, the special item is removed, a
        /// "fail" analytics event is sent and the button hides.
        /// </summary>
        private void DublonTick()
        {
            if (!_dublonActive)
                return;

            var counter = _dublonTimeOut - DateTime.Now;
            if ((int) counter.TotalSeconds > 0)
            {
                _view.SetDublonTime(string.Format("{0:00}:{1:00}", (int) counter.TotalMinutes, counter.Seconds));
            }
            else
            {
                _removeSpecial.Fire("Dublon");
                var data = new Dictionary<string, object> {{"button", "fail"}};
                _analytics.Event("special.item.dublon", data);
                DubliChestClose();
            }
        }
               

        private void OnSwimming(bool obj)
        {
            // Activities are switched off while swimming and back on when swimming ends, and the
            // power display resets to 0 either way.
            _activityController.Activate(!obj);
            _isSwim = obj;
            _view.SetPower(0);
        }
        
        //OnPress
        private void OnPress(int index, bool press, PointerEventData eventData)
        {
            // The touchpad still receives the press while belt presses are stopped. A cell is
            // selected and remembered for TypeButtons.Active only on a press-down that the
            // activity controller accepts.
            if (_isPauseInGame)
                return;
            _view.LookTouchpad.OnActivityPresed(eventData, 0.4f);
            if(_isStopPressing)
                return;
            if (press && _activityController.PressButton(index)) {
                SelectCell(index);
                _currentActiveButton = index;
            }
        }        

        private void OnHideBelt(bool hide)
        {
            // While true, OnPress ignores belt presses. OnPressButton clears it again.
            _isStopPressing = hide;
        }

        /// <summary>
        /// Marks only the cell at the given index as selected and every other non-null cell as not
        /// selected. The view button activates only if that cell exists, so an out-of-range index
        /// deselects all cells.
        /// </summary>
        public void SelectCell(int index)
        {
            var cells = _belt.Cells;
            for (int i = 0; i < cells.Length; i++) {
                if (cells[i] != null) {
                    cells[i].Selected = (index == i);
                    if (i == index)
                        _view.ActivateActionButton(i);
                }
            }
        }

        private void OnPressButton(TypeButtons type)
        {
            // Any press signal re-enables belt presses stopped by OnHideBelt.
            _isStopPressing = false;
            switch (type)
            {
                case TypeButtons.Active:
                    _view.PressActionButton(_currentActiveButton);
                    break;
                case TypeButtons.First:
                    _view.PressActionButton(0);
                    break;
                case TypeButtons.Second:
                    _view.PressActionButton(1);
                    break;
            }
        }

        private void OnSharkAttacked(bool isAttack)
        {
            _isSharkAttacked = isAttack;
        }

        private void ShowSharkMessage()
        {
            _eventMessage.Fire("SharkAttack", EventMessageType.Alert);
        }

        private void OnExitGame()
        {
            // Exit is offered only from the None state, which Listen sets. Pause, backpack and
            // crafting each leave it.
            Debug.Log("Current state = " + _state);
            if (_state != ScreenState.None)
                return;
            _transitions.ExitFromGame.Fire();
        }

        /// <summary>
        /// The getter has a side effect: each read advances the dublon countdown before the pause
        /// flag is returned.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                DublonTick();
                return _isPauseInGame;
            }
        }
    }
}
