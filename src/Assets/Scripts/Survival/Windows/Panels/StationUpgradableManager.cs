/*
 * Runs the panel of an upgradable crafting station with four production slots, each holding a
 * numeric state kept in the station's Data entries. Attach picks the current station and Listen
 * loads the slot, level and timing entries, wires the view callbacks and draws everything, so
 * Attach must run before Listen. Cooking removes ingredients, writes a start timestamp and a
 * duration in ticks into a slot and registers the station's longest remaining time with the
 * process manager. Step then polls those timestamps every half second and turns slots ready when
 * their time runs out. Collecting, buying slots and speeding up go through popups and dublon or
 * video callbacks that act on the slot saved in _index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Acme.Market;
using Garmerix;
using DefaultNamespace;
using DefaultNamespace.Survival.StopTraining;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Survival.Interfaces;
using Survival.Views.UIPanels;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Models;
using Spreadsheets.Stepables;
using Acme.Gui.Signals;
using Acme.Cloud.DataService.Interfaces;
using Dublons.Signals;
using Containers.Controllers;
using Containers.Models;
using Survival.Scales.Interfaces;
using Advertising.Enums;
using Spreadsheets;
using Acme.Utils;
using Plugins.Extensions.Acme.Utils;
using ItemsPurchase;
using Quests;
using Quests.Signals;
using Statistics;
using Statistics.Signals;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Signals;
using Survival.Windows.Panels.NewStations;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Implements crafting, stepping and panel roles for one station; all slot logic reads and
    /// writes the entries that SetData pulls from the current station instance.
    /// </summary>
    public class StationUpgradableManager : ICrafting, IStepable, IPanel
    {
        /// <summary>
        /// Prefix of a per-station bool in the data service; for RainCatcher and FishNet it is set
        /// once the player has paid for a speed-up with dublons, and only then are the paid and
        /// video speed-up options offered.
        /// </summary>
        private const string SPEEDUP_KEY = "SpeedUp.Key.";

        //********************************

        public class Transitions
        {
            /// <summary>
            /// Each signal opens one popup window with the given argument when fired; the set is
            /// built once from the windows controller and passed in whole.
            /// </summary>
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpaceOpen;

            public readonly OpenSignal<GoToStatusStoragePopupManager, string> GoToStatusStorage;
            public readonly OpenSignal<BuildStatusStoragePopupManager, string> BuildStatusStorage;

            public readonly OpenSignal<CraftUpgradableManager, CraftUpgradableManager.Data> Craft;
            public readonly OpenSignal<UpgradeForDublonsManager, int> UpgradeForDublons;
            public readonly OpenSignal<SpeedUpPopupManager, SpeedUpPopupManager.Data> SpeedUpPopup;
            public readonly OpenSignal<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data> VideoOrDublons;

            /// <summary>
            /// Every signal is obtained from the same controller, so the popups it opens belong to
            /// that window stack.
            /// </summary>
            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                NotEnoughSpaceOpen = window.Window<NotEnoughSpacePopupManager, Action[]>();

                Craft = window.Window<CraftUpgradableManager, CraftUpgradableManager.Data>();
                UpgradeForDublons = window.Window<UpgradeForDublonsManager, int>();
                GoToStatusStorage = window.Window<GoToStatusStoragePopupManager, string>();
                BuildStatusStorage = window.Window<BuildStatusStoragePopupManager, string>();

                SpeedUpPopup = window.Window<SpeedUpPopupManager, SpeedUpPopupManager.Data>();
                VideoOrDublons = window.Window<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data>();
            }
        }

        //********************************

        private enum Condition
        {
            /// <summary>
            /// Returned by GetCondition to choose which alert OnCook shows when no slot is free.
            /// </summary>
            CanBuy,
            CanTake,
            InProgress
        }
        
        private readonly UIStationUpgradablePanel _view;
        private readonly StationManager _stationManager;
        private readonly ProcessesManager _processesManager;
        private readonly LocalizationManager _localizationManager;
        private readonly StopTrainingManager _stopTrainingManager;
        private readonly QuestSignals _questStart;
        private readonly QuestsDatabase _quests;
        private readonly StackContainer _container;
        private readonly StatisticsInc _statisticsInc;
        private readonly Transitions _transitions;
        private readonly AddItem _addItem;
        private readonly InteractableInterface.Signals.UpdateInterfaceTree _updateTree;
        private readonly DublonSignals _dublonSignals;
        private readonly StationRecipeSelect _recipeSelect;
        private readonly StationRecipeReset _recipeReset;
        private readonly OnBack _onBack;
        private readonly AdvertiseShow _advertise;
        private readonly IDataService _data;
        private readonly Consume _onConsume;
        private readonly RadarManager _radarManager;
        private readonly ItemsPurchase.Signals01.TryRemoveItems01 _removeItems;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly StatisticsManager _statisticsManager;
        private readonly SubscriptionManager _subscriptionManager;
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly EffectsData _effectData;

        /// <summary>
        /// Slot that the current buy, cook or speed-up acts on; it is stored before a popup or
        /// payment starts because the later callbacks take no index of their own.
        /// </summary>
        private int _index;
        /// <summary>
        /// Price of unlocking the next slot, indexed by how many slots are already unlocked;
        /// SetCosts fills entries 0 to 3, entry 4 keeps its default of zero.
        /// </summary>
        private readonly int[] _costs = new int[5];
        /// <summary>
        /// Dublon speed-up price for each of the four slots, rewritten by Step from the remaining
        /// seconds while a slot is cooking.
        /// </summary>
        private readonly int[] _speedUpCost = new int[4];
        private bool _isFirstBuy;
        /// <summary>
        /// Step does its work at most once per this many seconds of game time.
        /// </summary>
        private float _updatePeriod = 0.5f;

        private StationInstance _instance;
        /// <summary>
        /// Slot states: -1 hides the slot, 0 is locked but buyable, 1 is unlocked and empty, 2 is
        /// cooking and 3 is ready to collect.
        /// </summary>
        private LongEntry[] _cellConditions;
        private LongEntry[] _cellTimestamps;
        private LongEntry[] _cellDurations;
        /// <summary>
        /// Holds the index of the slot to act on next as chosen by SetNext, or -1 when no slot is
        /// ready or cooking.
        /// </summary>
        private LongEntry _recipe;
        /// <summary>
        /// Number of cooks started, compared with the current upgrade's ProcessCount to show
        /// progress toward the next level.
        /// </summary>
        private LongEntry _processCount;
        /// <summary>
        /// Zero-based station level; level 0 uses no upgrade, level n uses Upgrades[n - 1].
        /// </summary>
        private LongEntry _level;
        /// <summary>
        /// Seconds a video speed-up removes per slot, taken from the recipe that produced the
        /// slot's item.
        /// </summary>
        private int[] _speedUpVideos;

        private float _nextTimeToUpdate;
        /// <summary>
        /// Set by OnQuestStart and handed to the view in Listen to highlight the button while a
        /// matching quest step is active.
        /// </summary>
        private bool _flashing;

        public StationUpgradableManager(UIStationUpgradablePanel view, StackContainer container,
            StatisticsInc statisticsInc,
            Transitions transitions, AddItem addItem, StationManager stationManager,
            InteractableInterface.Signals.UpdateInterfaceTree updateTree, ProcessesManager processesManager,
            DublonSignals dublonSignals, StationRecipeSelect recipeSelect, StationRecipeReset recipeReset,
            OnBack onBack,
            IDataService data, AdvertiseShow advertise, LocalizationManager localizationManager, Consume onConsume,
            RadarManager radarManager, QuestSignals questStart, QuestsDatabase quests,
            ItemsPurchase.Signals01.TryRemoveItems01 removeItems, StopTrainingManager stopTrainingManager,
            AnalyticsRaft analyticsRaft, SubscriptionManager subscriptionManager,
            StatisticsManager statisticsManager, ICharacteristicManager characteristicsManager, EffectsData effectData)
        {
            _view = view;
            _stationManager = stationManager;
            _processesManager = processesManager;
            _localizationManager = localizationManager;
            _stopTrainingManager = stopTrainingManager;
            _questStart = questStart;
            _quests = quests;

            _container = container;
            _statisticsInc = statisticsInc;
            _transitions = transitions;
            _addItem = addItem;

            _updateTree = updateTree;
            _dublonSignals = dublonSignals;
            _recipeSelect = recipeSelect;
            _recipeReset = recipeReset;
            _onBack = onBack;
            _data = data;
            _advertise = advertise;
            _onConsume = onConsume;
            _radarManager = radarManager;
            // Subscribed here rather than in Listen, so quest steps update _flashing even while
            // the panel is closed.
            _questStart.QuestStepStart.Listen(OnQuestStart);
            _removeItems = removeItems;
            _analyticsRaft = analyticsRaft;
            _statisticsManager = statisticsManager;
            _subscriptionManager = subscriptionManager;
            _characteristicsManager = characteristicsManager;
            _effectData = effectData;
        }

        //****************************************

        public string Uid { get { return "StationUpgradable"; } }

        /// <summary>
        /// Captures the station that is current at attach time; every later method works on this
        /// instance.
        /// </summary>
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // The Contains check keeps repeated Listen calls from adding SetRecipe twice.
            if (!_recipeSelect.Contains(SetRecipe))
                _recipeSelect.Listen(SetRecipe);

            _nextTimeToUpdate = Time.time + _updatePeriod;

            // Must run before anything below, since the level, slot and duration entries it loads
            // are read by every refresh.
            SetData();

            var title = _localizationManager.Get("Station.Manufacture", _instance.Name);
            var levelTitle = _localizationManager.Get("Crafting.Level");
            levelTitle = string.Format(levelTitle, _level.Value + 1);
            // Level 0 shows a bonus of 0; otherwise the time reduction of the reached upgrade,
            // e.g. level 2 shows Upgrades[1].TimeCoef.
            var bonus = new[]
                {new Bonus(_localizationManager.Get("Stations.Bonus"), _level.Value != 0 ? _instance.Upgrades[_level.Value - 1].TimeCoef : 0)};

            _view.Listen(title, OnCollect, OnBack, OnCook, OnBuy, OnFirstBuy, OnSpeedUp, OnUpgradeEnabled,
                OnUpgradeDisabled, levelTitle, OnPremium, bonus);

            _view.ContainerListen(null, null, _instance.StorageInput);
            _view.ContainerListen(null, null, _instance.StorageOutput);

            // Order matters: slots are drawn before they are activated, and costs are set before
            // the buy price is computed from them.
            Refresh();

            RefreshSlots();
            RefreshUpgradePanel();
            RefreshSpeedUps();

            ActivateSlots();

            SetCosts();
            _isFirstBuy = true;
            _view.SetCostBuyCells(GetCost(), _isFirstBuy);

            _view.FocusButton(_flashing);
        }

        /// <summary>
        /// Mirrors Listen; the recipe handler is removed only when present, so calling this twice
        /// is harmless.
        /// </summary>
        public void Unlisten()
        {
            if (_recipeSelect.Contains(SetRecipe))
                _recipeSelect.Unlisten(SetRecipe);

            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);

            _view.Unlisten();
        }

        public bool IsPaused { get { return !_view.gameObject.activeInHierarchy; } }

        public void Step()
        {
            // Throttles the polling below to the update period instead of every frame.
            if (Time.time < _nextTimeToUpdate)
                return;

            _nextTimeToUpdate = Time.time + _updatePeriod;

            for (int i = 0; i < _cellConditions.Length; i++)
            {
                // Ready slots keep blinking until collected and need no timer.
                if (_cellConditions[i].Value == 3) // готово
                {
                    _view.SetBlink(i, true);
                    continue;
                }

                if (_cellConditions[i].Value == 2) // готовится
                {
                    // Remaining ticks are the stored duration minus the time since the start; e.g.
                    // a 48 s duration started 50 s ago gives -2 s and completes the slot.
                    var remaining = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);
                    if (remaining <= 0)
                    {
                        // On completion the slot turns ready and its duration is zeroed, which
                        // also drops it from ProcessesCount.
                        _cellConditions[i].Value = 3;
                        RefreshSlot(i);
                        _updateTree.Fire();
                        _cellDurations[i].Value = 0;
                        continue;
                    }

                    var sec = (int)(remaining / TimeSpan.TicksPerSecond);
                    _view.SetTimer(i, sec);
                    // The dublon price follows the remaining seconds, converted through GetInt.
                    _speedUpCost[i] = sec.GetInt();
                }

                _view.SetBlink(i, false);
            }
        }

        //****************************************
        
        private void OnPremium()
        {
            // After the subscription callback the stored recipe is selected again, so SetRecipe
            // redraws it without the premium lock.
            _subscriptionManager.SubscribePremium((x, y) =>
            {
                _recipeSelect.Fire(_instance.Manufacture.Recipe);
            });
        }
        
        /// <summary>
        /// Entry 0 is free, entries 1 to 3 copy the station's first three costs, and any cost the
        /// station does not define becomes 0.
        /// </summary>
        private void SetCosts()
        {
            _costs[0] = 0;
            for (int i = 0; i < 3; i++)
            {
                if (i < _instance.Costs.Length)
                    _costs[i + 1] = _instance.Costs[i];
                else
                {
                    _costs[i + 1] = 0;
                }
            }
        }

        /// <summary>
        /// Counts slots in state 0 and slots not in state -1; their difference is the number of
        /// unlocked slots, which indexes _costs.
        /// </summary>
        private int GetCost()
        {
            int openedCount = 0;
            int hasKeyCount = 0;
            foreach (var cell in _cellConditions)
            {
                if (cell.Value == 0) 
                    openedCount += 1;
                if (cell.Value != -1)
                    hasKeyCount += 1;
            }
            
            // Example: states [1, 2, 0, -1] give 3 present slots minus 1 locked, so 2 unlocked and
            // the price is _costs[2], the station's second cost.
            return _costs[hasKeyCount - openedCount];
        }

        private void ActivateSlots()
        {
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                // Only state -1 hides a slot; locked slots stay visible so they can be bought.
                bool active = !(_cellConditions[i].Value == -1);
                _view.ActivateSlot(i, active);
            }
        }

        private void RefreshSpeedUps()
        {
            // Rebuilt from scratch: a slot keeps 0 unless its output cell holds an item that is
            // the first result of one of the station's recipes.
            _speedUpVideos = new int[4];
            for (int i = 0; i < _instance.StorageOutput.Cells.Length; i++)
            {
                if (_instance.StorageOutput.Cells[i].Thing != null)
                {
                    var recipe = _instance.Recipes.FirstOrDefault(r => r.Result[0].Item == _instance.StorageOutput.Cells[i].Thing);
                    if (recipe != null)
                    {
                        _speedUpVideos[i] = recipe.SpeedUpTime;
                    }
                }
            }
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);


            RefreshPanel();
        }

        private void RefreshPanel()
        {
            // Precedence: offering to unlock a slot wins over everything, then an empty recipe
            // view, then the selected recipe.
            if (IsEnableToUnlock())
            {
                _view.ShowOpenNewSlot();
                return;
            }

            if (_instance.Manufacture.Recipe == null)
            {
                _view.ResetRecipe();
                return;
            }

            var recipe = _instance.Manufacture.Recipe;
            // The shown duration is the recipe duration scaled by the level coefficient and
            // truncated to whole seconds.
            _view.SetRecipe(recipe, _container, GetButtonText(recipe), (int) (recipe.Duration * GetCoef()), GetEffects(recipe.Result[0].Item.Uid.Uid));
        }

        private List<WindowView> GetEffects(string uid)
        {
            return _effectData.GetWindowView(uid);
        }
        
        private void SetRecipe(StationRecipe recipe)
        {
            // The recipe is stored even when it is premium and locked, so OnPremium can reselect
            // it after subscribing.
            _instance.Manufacture.Recipe = recipe;

            if (recipe.RecipeType == StationRecipe.Type.Premium && SubscriptionManager.IsPremium == false)
            {
                var item = _localizationManager.Get(recipe.Result[0].Item.Uid.Uid, "Name");
                var icon = recipe.Result[0].Item.Icon;
                var text = _localizationManager.Get("Stations.PremiumPanel.Description");
                _view.ShowPremiumPanel(item, icon, text);
                return;
            }

            _view.HidePremiumPanel();
            
            if (IsEnableToUnlock())
            {
                _view.ShowOpenNewSlot();
                return;
            }

            _view.SetRecipe(recipe, _container, GetButtonText(recipe), (int)(recipe.Duration * GetCoef()), GetEffects(recipe.Result[0].Item.Uid.Uid));
            _updateTree.Fire();
        }

        private float GetCoef()
        {
            // Example: an upgrade with TimeCoef 20 gives (100 - 20) / 100 = 0.8, so a 60 s recipe
            // takes 48 s.
            return _level.Value == 0 ? 1f : (100-_instance.Upgrades[_level.Value - 1].TimeCoef)/100f;
        }
        
        private string GetButtonText(StationRecipe recipe)
        {
            string result = string.Empty;
            // Region results unlock a region rather than produce an item, so they get the unlock
            // label.
            if (recipe.Result[0].Item.Kind == ThingClass.Region)
            {
                result = _localizationManager.Get("Crafting.Unlock");
            }
            else
            {
                result = _localizationManager.Get("Buttons.Make");
            }

            return result.ToUpper();
        }

        /// <summary>
        /// True only when no slot is in state 1 and at least one slot is in state 0, i.e. buying a
        /// slot is the only way to cook.
        /// </summary>
        private bool IsEnableToUnlock()
        {
            bool enableToUnlock = false;

            int freeCellIndex = FindEmpty();

            bool lockedCellExist = _cellConditions.FirstOrDefault(c => c.Value == 0) != null;

            if (freeCellIndex == -1 && lockedCellExist == true)
            {
                enableToUnlock = true;
            }

            return enableToUnlock;
        }

        private void OnCollect(int index)
        {
            // Handling goes region first, then food and water, then ordinary items; each handler
            // returns true when it has dealt with the cell.
            var cell = _instance.StorageOutput.Cells[index];
            if (cell.Thing == null) return;
            
            if (OnExtendRegion(cell, index))
                return;
            if (OnExtendFood(cell, index))
                return;

            // Ordinary items need room in the container; otherwise the not-enough-space popup gets
            // the same collect action to run later.
            if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
            {
                _transitions.NotEnoughSpaceOpen.Fire(new Action[] {() => { OnExtend(cell, index); }});
                return;
            }

            OnExtend(cell, index);
        }

        private void OnExtend(Cell cell, int index)
        {
            _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
            OnExtendBase(cell, index);
        }

        private bool OnExtendRegion(Cell cell, int index)
        {
            // Regions are opened on the radar instead of being added to the container, and consume
            // 0 suppresses the hint.
            if (cell.Thing.Kind != ThingClass.Region) return false;
            OpenRegion(cell.Thing.Uid.Uid);
            OnExtendBase(cell, index, 0);
            return true;
        }

        private void OpenRegion(string region)
        {
            Debug.Log("[StationUpgradableManager] Open Region --- "+region);
            
            _onBack.Fire();
            _radarManager.SetRegionOpen(region);
        }

        /// <summary>
        /// Food and water are consumed on collection instead of stored, each raising its own
        /// characteristic by the item's consume value.
        /// </summary>
        private bool OnExtendFood(Cell cell, int index)
        {
            string statusStorage;
            string characteristic;
            int consume;

            switch (cell.Thing.Kind)
            {
                case ThingClass.Food:
                    statusStorage = "FoodStorage";
                    characteristic = "Hunger";
                    consume = cell.Thing.OnConsume.Hunger;
                    break;
                case ThingClass.Water:
                    statusStorage = "WaterStorage";
                    characteristic = "Thirst";
                    consume = cell.Thing.OnConsume.Thirst;
                    break;
                default:
                    return false;
            }

            _onConsume.Fire(cell.Thing);
            var hunger = _characteristicsManager.GetCharacteristic(characteristic);
            // When the characteristic is already full, the cell is left as it is and the player is
            // sent to upgrade or build the matching storage.
            if (hunger.Value == hunger.Max)
            {
                var hungerStorage = _stationManager.FindStatusStorage(statusStorage);
                if (hungerStorage != null)
                {
                    // A storage below its highest upgrade offers an upgrade; at the top level an
                    // alert keyed by "Full" plus the storage name is shown.
                    var level = hungerStorage.Data.First(l => l.Key.Equals("Level")).Value;
                    if (level < hungerStorage.Upgrades.Length)
                    {
                        _transitions.GoToStatusStorage.Fire(statusStorage);
                    }
                    else
                    {
                        _transitions.Alert.Fire("Full" + statusStorage);
                    }
                }
                else
                {
                    _transitions.BuildStatusStorage.Fire(statusStorage);
                }

                return true;
            }
            else
            {
                // Example: 2 items with Hunger 15 add 2 * 15 = 30 to the characteristic, and the
                // hint then shows "+30".
                int currentValueCoefficient = cell.Quantity * consume;
                var changes = new ChangesData(EffectType.increment, 0, currentValueCoefficient, string.Empty);
                _characteristicsManager.Change(characteristic, changes);
            }

            OnExtendBase(cell, index, consume);
            return true;
        }

        /// <summary>
        /// Shared tail of every collect path: records statistics, shows the gain hint, empties the
        /// cell and frees the slot.
        /// </summary>
        private void OnExtendBase(Cell cell, int index, int consume = 1)
        {
            var product = cell.Thing.Uid;
            _analyticsRaft.OnCraftResources(product.ToString());
            string uid = _instance.Name + ".Take.";
            // For RainCatcher the statistic key uses the first consumed item of the recipe that
            // produces this result, instead of the product itself.
            if (_instance.Name.Equals("RainCatcher"))
            {
                uid += _instance.Recipes
                    .First(r => r.Result[0].Thing.Uid == cell.Thing.Uid.Uid).Consume[0].Thing.Uid;
                
            }
            else
            {
                uid += product;
            }
            

            _statisticsInc.Fire(uid);
            Debug.Log("[StationUPgradableManager] OnExtendBase StatisticsInc" + uid);

            // The hint shows quantity times consume, so ordinary items with the default 1 show
            // their quantity.
            if (consume != 0)
            {
                string value = "+" + cell.Quantity * consume;
                string icon = cell.Thing.Icon;
                _view.ShowHint(index, value, icon);
            }

            // The cell is emptied before the slot goes to state 1, so the refresh below draws an
            // empty slot, and SetNext then picks the next slot to act on.
            cell.Reset();
            _instance.StorageOutput.Fire();
            _cellConditions[index].Value = 1;
            RefreshSlot(index);
            Refresh();
            SetNext();
        }

        private void OnBack()
        {
            // Leaving the recipe view clears the selected recipe both in listeners and on the
            // station.
            _recipeReset.Fire();
            _instance.Manufacture.Recipe = null;
            
            Refresh();
            _updateTree.Fire();
        }

        private void OnCook()
        {
            // With no empty slot, the alert explains why: a slot can be bought, an item can be
            // taken, or all slots are busy.
            int emptyIndex = FindEmpty();

            if (emptyIndex == -1)
            {
                var condition = GetCondition();
                switch (condition)
                {
                    case Condition.CanBuy:
                        ShowPopup("CanBuySlot");
                        break;
                    case Condition.CanTake:
                        ShowPopup("CanTakeItem");
                        break;
                    case Condition.InProgress:
                        ShowPopup("ItemInProgress");
                        break;
                }

                return;
            }

            // The target slot is fixed now; OnEnoughIngredients fills it once the purchase flow
            // reports the ingredients are available.
            _index = emptyIndex;
            var data = new ItemsPurchaseManager.IngredientData
            {
                Ingredients = _instance.Manufacture.Recipe.Consume,
                OnEnough = OnEnoughIngredients,
                Placement = "buy.ingridients.station"
            };
            _removeItems.Fire(data);
        }

        private void OnEnoughIngredients()
        {
            // The global process limit is checked only when this station has no running slot,
            // since a station with one already holds a process.
            if (ProcessesCount() == 0 && _processesManager.IsLimit())
            {
                _processesManager.ShowNeedMore();
                return;
            }

            var MancufacturingRecipe = _instance.Manufacture.Recipe;

            if (MancufacturingRecipe.Result[0].Item.Kind == ThingClass.Region)
            {
                // A region already in progress may be restarted only while output cell 0 is empty;
                // otherwise the player is told it is still running.
                if (_radarManager.RegionInProgress(MancufacturingRecipe.Result[0].Item.Uid.Uid))
                {
                    if (_instance.StorageOutput.Cells[0].Thing != null)
                    {
                        _transitions.Alert.Fire("RegionInProgress");
                        return;
                    }

                    _radarManager.Clear();
                }

                _radarManager.SetRegionInProgress(MancufacturingRecipe.Result[0].Item.Uid.Uid);
            }
            
            // Every started cook counts toward the upgrade, so the progress bar is refreshed right
            // away.
            _processCount.Value += 1;
            RefreshUpgradePanel();

            _instance.StorageOutput.Cells[_index].Set(MancufacturingRecipe.Result[0].Item
                , MancufacturingRecipe.Result[0].Amount, 0);
            _cellConditions[_index].Value = 2;

            // The duration is scaled by the level coefficient and later stored in ticks.
            var duration = MancufacturingRecipe.Duration * GetCoef();
            string currentStationStory = _instance.Name + ".Cook.";
            if (_instance.Name.Equals("RainCatcher"))
            {
                currentStationStory += MancufacturingRecipe.Consume[0].Thing.Uid;
            }
            else
            {
                currentStationStory += MancufacturingRecipe.Result[0].Thing.Uid;
            }

            _statisticsInc.Fire(currentStationStory);
            Debug.Log("[StationUPgradableManager] OnCook StatisticsInc " + currentStationStory);

            // The recipe's consumed items are taken out of the container here, after the
            // ingredient check has succeeded.
            foreach (var consume in MancufacturingRecipe.Consume)
            {
                _container.Remove(consume.Thing, consume.Amount);
            }

            // Example: 48 s become 48 * 10,000,000 ticks; Step and the speed-up code compare this
            // against the current time minus the timestamp.
            _cellDurations[_index].Value = (long) (duration * TimeSpan.TicksPerSecond);
            _cellTimestamps[_index].Value = DateTime.Now.Ticks;
            _speedUpVideos[_index] = MancufacturingRecipe.SpeedUpTime;

            // The recipe is used once, so the selection is cleared after cooking starts.
            _instance.Manufacture.Recipe = null;
            _recipeReset.Fire();
            
            // Runs after the duration is stored, because it counts nonzero durations to decide
            // whether to start or replace a process.
            RefreshProcessesOnCook(_index);
            Refresh();
            RefreshSlot(_index);
            SetNext();
            _updateTree.Fire();
        }

        private void OnBuy(int index)
        {
            _index = index;
            // The price is the next slot's cost; the trailing string labels the purchase for
            // analytics.
            _dublonSignals.DublonSubtract.Fire(GetCost(), OnBuyForMoney, null,_instance.Name+".buy_craft_cell");
        }

        private void OnFirstBuy(int index)
        {
            _index = index;

            // The first slot purchase offers a video or dublons; both choices close the current
            // window first and end in OnBuyForMoney.
            VideoOrDublonsPopupManager.Data data = new VideoOrDublonsPopupManager.Data();
            data.OnVideo = () =>
            {
                _onBack.Fire();
                ShowVideo();
            };

            data.OnDublons = () =>
            {
                _onBack.Fire();
                _dublonSignals.DublonSubtract.Fire(GetCost(), OnBuyForMoney,null,_instance.Name+".buy_craft_cell");
            };
            data.DublonsCost = GetCost();
            data.Uid = "StationSlot";
            _transitions.VideoOrDublons.Fire(data);
        }

        private void ShowVideo()
        {
            // The video callback unlocks the slot the same way a dublon payment does.
            CytarenSdk.PlayVideo(OnBuyForMoney);
        }

        private void OnBuyForMoney()
        {
            OnEnoughOnBuy(Result.Success);
        }

        /// <summary>
        /// Unlocking moves the slot to state 1 and refreshes the displayed price, which now comes
        /// from the next entry of _costs.
        /// </summary>
        private void OnEnoughOnBuy(Result result)
        {
            if (result != Result.Success) return;
            _cellConditions[_index].Value = 1;
            Refresh();
            RefreshSlot(_index);
            _view.SetCostBuyCells(GetCost(), _isFirstBuy);
        }

        private void OnSpeedUp(int index)
        {
            _index = index;

            int speedUpCost = 0;
            Action onVideo = () => { };
            // For RainCatcher and FishNet the price and video option stay 0 and empty until the
            // stored flag is set; other stations always get both.
            if (_instance.Name.Equals("RainCatcher") || _instance.Name.Equals("FishNet"))
            {
                if (_data.Has(SPEEDUP_KEY + _instance.Name) && _data.GetBool(SPEEDUP_KEY + _instance.Name))
                {
                    speedUpCost = _speedUpCost[_index];
                    onVideo = OnSpeedUpVideo;
                }
            }
            else
            {
                speedUpCost = _speedUpCost[_index];
                onVideo = OnSpeedUpVideo;
            }

            
            // Remaining time in ticks, converted to whole seconds for the popup.
            long remainingTicks =  _cellDurations[_index].Value - (DateTime.Now.Ticks - _cellTimestamps[_index].Value); 
            var remainingSeconds = (int) (remainingTicks / TimeSpan.TicksPerSecond);
            // The video can cut at most the rest of the time; e.g. 300 s left with a 120 s video
            // shows "- " plus 120 s, with 90 s left it shows 90 s.
            var speedUpMax = remainingSeconds >= _speedUpVideos[_index] 
                ? _speedUpVideos[_index] 
                : remainingSeconds;

            var timeString = $"- {(speedUpMax).GetHMSFromSecons()}";
            
            var data = new SpeedUpPopupManager.Data
            {
                DublonsCost = speedUpCost,
                VideoSpeedUp = timeString,
                OnDublons = () =>
                {
                    OnSpeedUpDublons(speedUpCost);
                    // Choosing dublons once unlocks the paid options for RainCatcher and FishNet
                    // on later speed-ups.
                    _data.SetBool(SPEEDUP_KEY + _instance.Name, true);
                },
                OnVideo = onVideo,
                RemainingTime = remainingSeconds
            };

            _transitions.SpeedUpPopup.Fire(data);
            _updateTree.Fire();
        }

        private void OnSpeedUpDublons(int cost)
        {
            // The remaining amount is recomputed inside the payment callback, so time spent in the
            // popup is taken into account.
            _dublonSignals.DublonSubtract.Fire(cost, () =>
            {
                var remainingTicks = _cellDurations[_index].Value - (DateTime.Now.Ticks - _cellTimestamps[_index].Value);
                OnEnoughOnSpeedUp(remainingTicks);
            },null,_instance.Name + ".speedup_craft_cell");
        }

        private void OnSpeedUpVideo()
        {
            string uidItem = _instance.StorageOutput.Cells[_index].Thing.Uid.Uid;
            CytarenSdk.PlayVideo(WatchVideo);
        }

        private void WatchVideo()
        {
            // The video removes the recipe's fixed number of speed-up seconds from the saved slot.
            OnEnoughOnSpeedUp(_speedUpVideos[_index]);
        }

        private void OnEnoughOnSpeedUp(long speedUpSecons)
        {
            // The process bookkeeping shortens the stored duration first; the check below then
            // uses the new end time.
            RefreshProcessesOnSpeedUp(_index, speedUpSecons);
            // If the shortened end time has passed, the slot is finished here instead of waiting
            // for the next Step.
            if (DateTime.Now.Ticks >= _cellDurations[_index].Value + _cellTimestamps[_index].Value)
            {
                _cellConditions[_index].Value = 3;
                _cellDurations[_index].Value = 0;

                SetNext();
            }

            // Statistic key follows the same RainCatcher rule as collecting, using the first
            // consumed item of the matching recipe.
            string uidItem = _instance.Name + ".SpeedUp.";
            if (_instance.Name.Equals("RainCatcher"))
            {
                uidItem += _instance.Recipes
                    .First(r => r.Result[0].Thing.Uid == _instance.StorageOutput.Cells[_index].Thing.Uid.Uid).Consume[0].Thing.Uid;
            }
            else
            {
                uidItem += _instance.StorageOutput.Cells[_index].Thing.Uid;
            }

            
            _statisticsInc.Fire(uidItem);
            RefreshSlot(_index);
            _onBack.Fire();
            _updateTree.Fire();
        }

        private void ShowPopup(string key)
        {
            _transitions.Alert.Fire(key);
        }

        private void RefreshSlots()
        {
            // The speed-up arrays hold exactly four entries, so any other slot count is rejected
            // before drawing.
            if (_cellConditions.Length != 4)
                throw new Exception("[StationUpgradableMananger] RefreshSlots - длина массива задана неправильно!");

            for (int i = 0; i < _cellConditions.Length; i++)
            {
                RefreshSlot(i);
            }
        }

        private void RefreshSlot(int index)
        {
            if (_view == null)
            {
                Debug.LogErrorFormat("[{0}] can't refresh slot cauze _view == null", GetType());
                return;
            }

            if (_cellConditions.Length <= index || _cellConditions[index] == null)
            {
                Debug.LogErrorFormat("[{0}] can't refresh slot cauze index in _cellConditions not right. index = {1}, _cellConditions.L={2}",
                    GetType(), index, _cellConditions.Length);
                return;
            }

            // The view gets the raw state; the branches below only decide which item details to
            // show.
            _view.RefreshSlot(index, (int) _cellConditions[index].Value);

            if (_cellConditions[index].Value == 0)
            {
                _view.ResetItem(index);
                return;
            }

            if (_cellConditions[index].Value == 1)
            {
                _view.ResetItem(index);
            }

            // Cooking and ready slots show the output item, with a video label for regions and a
            // take label otherwise.
            if (_cellConditions[index].Value == 3 || _cellConditions[index].Value == 2)
            {
                var cell = _instance.StorageOutput.Cells[index];
                if (cell == null || cell.Thing == null)
                    return;
                var buttonText = "";
                if (cell.Thing.Kind == ThingClass.Region)
                {
                    buttonText = _localizationManager.Get("Station.Chest.VideoSmall").ToUpper();
                }
                else
                {
                    buttonText = _localizationManager.Get("Buttons.Take").ToUpper();
                }
                
                _view.SetItem(index, cell.Thing, cell.Quantity, buttonText);
            }
        }

        private void RefreshProcessesOnCook(int index)
        {
            // The process manager holds one entry per station, timed by its longest-running slot;
            // a single running slot simply starts that entry.
            if (ProcessesCount() == 1)
            {
                StartProcess(index);
                return;
            }

            // Only a new slot that outlasts all others replaces the entry; the previous longest is
            // now second and its entry is removed.
            var idMax = FindByOrded(0);
            D.Plain("Max = " + idMax).Green.Log();
            if (index == idMax)
            {
                var idSecond = FindByOrded(1);
                D.Plain("Second = " + idSecond).Green.Log();
                DeleteProcess(idSecond);
                StartProcess(idMax);
            }
        }

        private void RefreshProcessesOnSpeedUp(int index, long speedUpSeconds)
        {
            // True when the slot would still be cooking after the speed-up; 10,000,000 is the
            // number of ticks in a second.
            var isInProgress =
                DateTime.Now.Ticks + speedUpSeconds * 10000000 < _cellTimestamps[index].Value + _cellDurations[index].Value;

            if (!isInProgress)
            {
                if (ProcessesCount() == 1)
                {
                    DeleteProcess(index);
                    _cellDurations[index].Value -= speedUpSeconds * 10000000;
                    return;
                }

                var idMax = FindByOrded(0);
                D.Plain("Max = " + idMax).Green.Log();
                if (index == idMax)
                {
                    // The entry is removed before the duration changes, since the manager finds it
                    // by the remaining time it was started with.
                    DeleteProcess(idMax);
                    _cellDurations[index].Value -= speedUpSeconds * 10000000;
                    // After shortening, the longest slot may be another one, so the entry is
                    // restarted for whichever slot is now longest.
                    var idSecond = FindByOrded(0);
                    D.Plain("Second = " + idSecond).Green.Log();
                    StartProcess(idSecond);
                    return;
                }
                _cellDurations[index].Value -= speedUpSeconds * 10000000;
            }
            else
            {
                // A lone slot that keeps running gets its entry removed and restarted with the
                // shorter time.
                if (ProcessesCount() == 1)
                {
                    DeleteProcess(index);
                    _cellDurations[index].Value -= speedUpSeconds * 10000000;
                    StartProcess(index);
                    return;
                }

                var idMax = FindByOrded(0);
                D.Plain("Max = " + idMax).Green.Log();
                if (index == idMax)
                {
                    DeleteProcess(idMax);
                    _cellDurations[idMax].Value -= speedUpSeconds * 10000000;
                    var idSecond = FindByOrded(0);
                    D.Plain("Second = " + idSecond).Green.Log();
                    StartProcess(idSecond);
                    return;
                }
                _cellDurations[index].Value -= speedUpSeconds * 10000000;
            }
        }

        private int FindByOrded(int index)
        {
            long[] values = new long[_cellDurations.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Idle slots have duration 0 and yield a negative value, so they sort after any
                // running slot; e.g. [500 s, -10 s, 200 s, -3 s] gives index 0 for rank 0 and
                // index 2 for rank 1.
                values[i] = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);
            }

            var orded = values.OrderByDescending(d => d).ToArray()[index];
            for (int i = 0; i < values.Length; i++)
            {
                // Equal remaining times resolve to the lowest slot index.
                if (values[i] == orded)
                    return i;
            }

            return -1;
        }

        private void StartProcess(int index)
        {
            var time = _cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value);
            // The manager is given whole seconds, converted from ticks.
            _processesManager.StartProcess(time / 10000000);
        }

        private void DeleteProcess(int index)
        {
            var time = _cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value);
            // Removal passes the same seconds value that StartProcess would compute, which is how
            // the manager identifies the entry.
            _processesManager.RemoveProcessByTime(time / 10000000);
        }

        private int ProcessesCount()
        {
            // A nonzero duration marks a running slot; completion in Step and in OnEnoughOnSpeedUp
            // zeroes it.
            return _cellDurations.Count(t => t.Value != 0);
        }

        private int FindEmpty()
        {
            var emptyIndex = -1;
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                // Returns the first slot in state 1, or -1 when none is empty.
                if (_cellConditions[i].Value == 1)
                {
                    emptyIndex = i;
                    break;
                }
            }

            return emptyIndex;
        }

        private Condition GetCondition()
        {
            // Buyable slots take precedence over ready ones; with neither, every unlocked slot
            // must be cooking.
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 0) return Condition.CanBuy;
            }

            for (int i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 3) return Condition.CanTake;
            }

            return Condition.InProgress;
        }

        private void SetData()
        {
            // Entries are matched by substring of their key and kept in the station's Data order,
            // which links slot i across the three arrays.
            _cellConditions = _instance.Data.Where(d => d.Key.Contains("Cell")).ToArray();
            _cellTimestamps = _instance.Data.Where(d => d.Key.Contains("Timestamp")).ToArray();
            _cellDurations = _instance.Data.Where(d => d.Key.Contains("Duration")).ToArray();

            // Single entries are looked up by exact key and are null when the station has no such
            // key.
            _recipe = _instance.Data.FirstOrDefault(d => d.Key.Equals("Recipie"));
            _processCount = _instance.Data.FirstOrDefault(d => d.Key.Equals("ProcessCount"));
            _level = _instance.Data.FirstOrDefault(d => d.Key.Equals("Level"));
        }
        
        private void SetNext()
        {
            // A ready slot wins; otherwise the cooking slot with the least remaining time is
            // chosen.
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 3)
                {
                    _recipe.Value = i;
                    return;
                }
            }

            long lowestValue = long.MaxValue;
            int lowestValueIndex = -1;
            
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 2)
                {
                    var remaining = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);
                    if (remaining < lowestValue)
                    {
                        lowestValue = remaining;
                        lowestValueIndex = i;
                    }
                }
            }

            // Stays -1 when no slot is ready or cooking.
            _recipe.Value = lowestValueIndex;
        }

        private void RefreshUpgradePanel()
        {
            // Upgrades whose Level is 1 are left out of the count; the added 1 accounts for the
            // base level.
            var upgradesLength = _instance.Upgrades.Count(p => p.Level != 1) + 1;

            if (_level.Value +1 >= upgradesLength)
            {
                _view.SetMaxLevel();
            }
            else
            {
                // Example: 3 cooks against an upgrade needing 10 give progress 0.3.
                var progress = (float) _processCount.Value / _instance.Upgrades[_level.Value].ProcessCount;
                _view.SetProgress(progress);
            }

            var strLevel = _localizationManager.Get("Crafting.Level");
            
            // Stored levels are zero-based, so the current level shows as level + 1 and the next
            // as level + 2.
            _view.SetLevel(string.Format(strLevel, _level.Value+1), 
                string.Format(strLevel, _level.Value+2));
        }

        private void OnUpgradeEnabled()
        {
            _onBack.Fire();
            // Closes this panel and opens the upgrade crafting window for the station.
            var data = new CraftUpgradableManager.Data() {StationUid = "UprgadeStation"};
            _transitions.Craft.Fire(data);
        }

        private void OnUpgradeDisabled()
        {
            string log = string.Empty;
            try
            {
                // The message is built before the array access, so if indexing Upgrades throws,
                // the logged error still names the station and level.
                log += string.Format(
                    "[{0}] in station='{1}' can't get in Upgrades {2}.{3}"
                    , GetType(), _instance.Name, _level.Key, _level.Value);

                _transitions.UpgradeForDublons.Fire(_instance.Upgrades[_level.Value].Dublons);
            }
            catch (Exception err)
            {
                Debug.LogError(log + "\n\n" + err.Message);
            }
        }

        private void OnQuestStart(string questName, int step)
        {
            // When training is stopped, highlighting is turned off and no quest is checked.
            if (_stopTrainingManager.IsStop)
            {
                _flashing = false;
                return;
            }
            
            var quest = _quests.Get(questName);

            // Only a BuildInStation step that exists in the quest can turn the highlight on.
            if (quest == null || step >= quest.QuestTypes.Count || quest.QuestTypes[step].Type != Quest.Type.BuildInStation)
            {
                _flashing = false; return;
            }

            // The step's parameter must have at least two comma-separated parts; fewer parts turn
            // the highlight off.
            var param = quest.QuestTypes[step].Parameter.Split(new char[] {','});
            if (param.Length < 2) 
            {
                _flashing = false; return;
            }
            _flashing = true;
        }
    }
}
