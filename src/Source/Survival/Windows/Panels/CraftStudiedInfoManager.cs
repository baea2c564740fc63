/*
 * Shows the recipe chosen through RecipeSelect and runs studying, unlocking, speeding up and
 * crafting for it. Study state lives in the player save as two parallel lists, RecipeUids and
 * RecipeTimers. A timer of long.MaxValue marks a recipe that is unlocked but not studied, a future
 * tick value marks a running study, and a past value marks a finished one. SetRecipe reads this
 * state, sandbox mode and building requirements to pick the view state. The button handlers change
 * timers or spend dublons and then call SetRecipe again, through Refresh or UnlockRecipe. Crafting
 * goes through an ingredient-removal signal, whose callback starts building placement or adds
 * items to the belt.
 */
using System;
using System.Linq;
using Acme.Gui.Interfaces;
using Garmerix;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace.Signals;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using Plugins.Extensions.Acme.Utils;
using Quests;
using Save;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Interfaces;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Ingredient = Things.Models.Ingredient;
using Random = System.Random;
using ItemsPurchase.Signals01;

namespace Survival.Windows.Panels
{
    public class CraftStudiedInfoManager : ICrafting, IStepable
    {
        private readonly UICraftStudiedInfoPanel _view;
        private readonly StackContainer _container;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly AddExpirience _addExpirience;
        private readonly DefaultNamespace.ModernShop.ShopInCraft.ShopInCraftManager _shopInCraftManager;

        private readonly RecipeSelect _select;
        private readonly Acme.Localization.Controllers.LocalizationManager _localization;
        private readonly AddItemGroup _addItems;
        private readonly Transitions _transitions;
        private readonly Builder _builder;
        private readonly HudBeltManager _beltManager;
        private readonly PlayerManager _playerManager;
        private readonly DublonSignals _signals;
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsInc _statisticsInc;
        private readonly Things.Models.Items _items;
        private readonly RecipeStudyInProgress _studyInProgress;
        private readonly CraftBuilding _craftBuilding;
        private readonly Acme.Gui.Signals.OnBackFull _onBackFull;
        private readonly FindConstructionPlace _findConstructionPlace;
        private readonly ReplaceSignals _replaceSignals;
        private readonly TryRemoveItems01 _removeItems;
        private readonly MapPanelManager _mapWindowManager;
        private readonly HealthRegenerationSettings _healthRegenerationSettings;
        private readonly PlayerStatus _playerStatus;
        private readonly ICharacteristicManager _characteristicsManager;

        private Recipe _recipe;
        private Save.Models.PlayerJson _player;
        
        /// <summary>
        /// Mirrors whether a study is running: it un-pauses Step and makes OnStudy refuse to start
        /// a second study.
        /// </summary>
        private bool _isStudyInProgress;

        /// <summary>
        /// Position of the shown recipe in RecipeUids, or -1 when the player has no entry for it.
        /// </summary>
        private int _recipeIndex;
        /// <summary>
        /// Position of the running study in the same lists, set to -1 whenever a study stops.
        /// </summary>
        private int _recipeIndexInProgress;

        private float _nextTimeUpdate;
        /// <summary>
        /// Set when a second study was refused; on the next Listen, ResetRecipe reopens the recipe
        /// being studied instead of clearing the view.
        /// </summary>
        private bool _isPopup;

        public CraftStudiedInfoManager(UICraftStudiedInfoPanel view, RecipeSelect select
            , Acme.Localization.Controllers.LocalizationManager localization, AddItemGroup addItems
            , Transitions transitions, Builder builder, HudBeltManager beltManager
            , PlayerManager playerManager, DublonSignals signals, AdvertiseShow advertise
            , StatisticsInc statisticsInc, Things.Models.Items items, RecipeStudyInProgress studyInProgress
            , StackContainer container, CraftBuilding craftBuilding, Acme.Gui.Signals.OnBackFull onBackFull
            , FindConstructionPlace findConstructionPlace, ReplaceSignals replaceSignals
            , TryRemoveItems01 removeItems, AnalyticsRaft analyticsRaft, AddExpirience addExpirience
            , MapPanelManager mapWindowManager, HealthRegenerationSettings healthRegenerationSettings
            , ICharacteristicManager characteristicsManager, PlayerStatus playerStatus, DefaultNamespace.ModernShop.ShopInCraft.ShopInCraftManager shopInCraftManager)
        {
            _view = view;
            _container = container;
            _analyticsRaft = analyticsRaft;
            _addExpirience = addExpirience;
            _shopInCraftManager = shopInCraftManager;
            _select = select;
            _localization = localization;
            _addItems = addItems;
            _transitions = transitions;
            _builder = builder;
            _beltManager = beltManager;
            _playerManager = playerManager;
            _signals = signals;
            _advertise = advertise;
            _statisticsInc = statisticsInc;
            _items = items;
            _studyInProgress = studyInProgress;
            _craftBuilding = craftBuilding;
            _onBackFull = onBackFull;
            _findConstructionPlace = findConstructionPlace;
            _replaceSignals = replaceSignals;
            _removeItems = removeItems;
            _mapWindowManager = mapWindowManager;
            _playerStatus = playerStatus;
            _characteristicsManager = characteristicsManager;
            _healthRegenerationSettings = healthRegenerationSettings;
        }

        public string Uid => "CraftStudiedInfo";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnCraft, OnNotEnoughLevel, OnStudy, OnSpeedUpForGold, OnSpeedUpForVideo, OnStudyComplete,
                Refresh);
            _select.Listen(SetRecipe);

            // The player data must be loaded before ResetRecipe, which scans its timers.
            _player = _playerManager.GetPlayerJson();
            ResetRecipe();

            // The first countdown update comes one second after the panel opens.
            _nextTimeUpdate = Time.time + 1f;
        }

        public void Unlisten()
        {
            _view.Unlisten();
            _select.Unlisten(SetRecipe);

            _isPopup = false;
        }

        /// <summary>
        /// Step runs only while the panel is visible and a study is running.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy || !_isStudyInProgress;

        public void Step()
        {
            if (Time.time < _nextTimeUpdate)
                return;

            // Adds one second to the old deadline rather than to the current time, so after a
            // five-second pause the next five Step calls each run.
            _nextTimeUpdate++;
            SetStudyInProgress();
        }

        private void SetStudyInProgress()
        {
            // Remaining ticks of the running study, not of the shown recipe; a finished study
            // completes even when another recipe is on screen.
            var ticks = _player.RecipeTimers[_recipeIndexInProgress] - DateTime.Now.Ticks;

            if (ticks <= 0L)
            {
                OnStudyComplete();
                return;
            }

            // The countdown is drawn only when the recipe being studied is the one shown.
            if (_recipeIndex != _recipeIndexInProgress)
                return;

            if (_recipe == null)
                return;
            

            // Example: 125,000,000 ticks left gives 12 seconds after truncation, and
            // Cost.GetInt(12) gives the speed-up price.
            const long oneSecond = 10000000L;
            var seconds = (int) (ticks / oneSecond);

            // Label for how much time one video speed-up removes, shown as "- " plus the formatted
            // time.
            var speedUpTimeStr = Acme.Utils.TimeUtil.GetHMSFromSecons(_recipe.SpeedUpTime);
            speedUpTimeStr = $"- {speedUpTimeStr}";

            _view.SetStudyInProgress(seconds, Cost.GetInt(seconds), speedUpTimeStr);
        }

        /// <summary>
        /// The checks run in order: sandbox or building lock, level lock, study state, and finally
        /// the craft state. _recipeIndex is updated before the view null check, so it stays current
        /// even when nothing is drawn.
        /// </summary>
        private void SetRecipe(Recipe recipe)
        {
            _recipe = recipe;
            _recipeIndex = _player.RecipeUids.FindIndex(r => r == _recipe.Uid);

            var name = _localization.Get(recipe.Uid, "Name");
            var description = _localization.Get(recipe.Uid, "Description");

            if (_view == null)
                return;

            _view.SetRecipe(name, description, recipe);

            // In sandbox mode only results buildable in the main game are allowed, and the
            // building requirement is skipped.
            if (SaveGameManager.SandboxEnabled)
            {
                if (!Builder.IsBuildInMainGame(_recipe.Result.Thing.Uid))
                {
                    var requiredLock = $"{_localization.Get("Lock.Sandbox.Building")}";
                    _view.SetCraft(_container, false);
                    _view.SetRequiredBuilding(requiredLock);
                    return;
                }
            }
            else
            {
                var requirement = recipe.Requirement;
                // An empty Requirement means the recipe needs no building.
                if (requirement != string.Empty && _builder.IsItemAlreadyBuilded(requirement) == false)
                {
                    var requiredLock = $"{_localization.Get("Recipe.Required")} {_localization.Get(requirement, "Name")}";
                    _view.SetCraft(_container, false);
                    _view.SetRequiredBuilding(requiredLock);
                    return;
                }
            }

            // Example: a level 4 player meets a level 6 recipe here (5 < 6), but a level 5 recipe
            // goes to the else branch (5 < 5 is false).
            if (_player.Level + 1 < recipe.Level)
            {
                // A locked recipe the player has not bought is offered for its UnlockCost.
                if (!_player.RecipeUids.Contains(recipe.Uid))
                {
                    var levelUnlock = $"{_localization.Get("RecipesStudied.Unlock.LevelRequired")} {recipe.Level}";
                    _view.SetCraft(_container, false, IsTutorialFreeBuild(_recipe.Result.Thing.Uid));
                    _view.SetNotEnoughLevel(levelUnlock, recipe.UnlockCost);
                    return;
                }
                
                // Bought but not studied: show the study time, and start at once when that time is
                // zero.
                if (_player.RecipeTimers[_recipeIndex] == long.MaxValue)
                {
                    _view.SetStudy(recipe.Time);
                    if (recipe.Time == 0)
                    {
                        OnStudy();
                    }

                    return;
                }

                if (_player.RecipeTimers[_recipeIndex] > DateTime.Now.Ticks)
                {
                    SetStudyInProgress();
                    return;
                }
                
            }
            else
            {
                // A recipe with no save entry, or one not yet studied, shows the study state.
                if (_recipeIndex <= -1 || _player.RecipeTimers[_recipeIndex] == long.MaxValue)
                {
                    if(SaveGameManager.SandboxEnabled)
                    {
                        // This sets Time on the shared Recipe object, so the zero stays for later
                        // calls and the study starts immediately.
                        recipe.Time = 0;
                    }
                    _view.SetStudy(recipe.Time);
                    if (recipe.Time == 0)
                    {
                        OnStudy();
                    }

                    return;
                }

                if (_player.RecipeTimers[_recipeIndex] > DateTime.Now.Ticks)
                {
                    SetStudyInProgress();
                    return;
                }
            }

            // Marks a unique tool or single item the player already holds, stores or has built,
            // and passes this to SetCraft.
            var isInChest = CheckForUniqueTools() || CheckForUniqueBuildedItem();
            _view.SetCraft(_container, isInChest, IsTutorialFreeBuild(_recipe.Result.Thing.Uid));
        }

        /// <summary>
        /// The tutorial station is free until it has been built once; OnCraft and RemoveIngridients
        /// both skip ingredients in that case.
        /// </summary>
        private bool IsTutorialFreeBuild(string uid)
        {
            return QuestManager.TutorialStation == uid && !_builder.IsBuild(uid, 1);
        }

        private void OnSpeedUpForVideo()
        {
            // The video callback is mapped straight to a Success result.
            CytarenSdk.PlayVideo(WatchVideo);
        }

        private void WatchVideo()
        {
            OnVideoShow(Advertising.Enums.Result.Success);
        }

        private void OnVideoShow(Advertising.Enums.Result result)
        {
            if (result != Advertising.Enums.Result.Success)
            {
                return;
            }
            if (_recipeIndex >= _player.RecipeTimers.Count)
                return;

            // Moves the finish time earlier by SpeedUpTime seconds; for example, 300 seconds is
            // 3,000,000,000 ticks. When the new finish time has already passed, the running flag
            // is cleared.
            _player.RecipeTimers[_recipeIndex] -= _recipe.SpeedUpTime * TimeSpan.TicksPerSecond;

            if (_player.RecipeTimers[_recipeIndex] <= DateTime.Now.Ticks)
                SetStudyInProgress(false);

            SendRecipeCraftAnalytics();
            
            Refresh();
            _view.StartDisableTimer();
        }

        private void OnSpeedUpForGold()
        {
            // The gold price is based on the whole seconds left, and UnlockRecipe is passed as the
            // callback that finishes the study.
            var ticks = _player.RecipeTimers[_recipeIndex] - DateTime.Now.Ticks;
            SendRecipeCraftAnalytics();
            _signals.DublonSubtract.Fire(Cost.GetInt(ticks / TimeSpan.TicksPerSecond), UnlockRecipe,
                null, "recipe_study_speedup");
        }

        private void OnCraft()
        {
            // Sandbox crafting skips the ingredient check entirely.
            if (SaveGameManager.SandboxEnabled)
            {
                OnEnoughIngridients();
                return;
            }

            // Ingredients without an item are left out of the removal request.
            var ingredients = _recipe.Ingredients.Where(x => x.Item != null).ToArray();
            var resultThingUid = _recipe.Result.Thing.Uid;

            if (IsTutorialFreeBuild(resultThingUid))
                ingredients = new Ingredient[0];

            var ingredientData = new ItemsPurchase.ItemsPurchaseManager.IngredientData
            {
                Ingredients = ingredients,
                OnEnough = OnEnoughIngridients,
                Placement = "buy.ingridients.craft"
            };

            _removeItems.Fire(ingredientData);
        }

        private void OnEnoughIngridients()
        {
            // The result is put into a fresh Cell, which either goes to building placement or is
            // added to the belt.
            var cell = new Cell();
            var count = Count();

            // Only non-single Raft-type recipes craft more than one at a time. Example: 7 wood at
            // 2 each and 10 rope at 3 each gives 3 and 3, so count is 3.
            if (_recipe.Result.Item.Single || count == 0 || _recipe.Type != "Raft")
                count = 1;

            if (SaveGameManager.SandboxEnabled)
                count = 1000;

            cell.Put(_recipe.Result.Item, count);

            // A building is placed before anything is paid; ingredients and experience are handled
            // in OnBuildSucces, and a cancel reopens the crafting window.
            if (cell.Thing.Kind == ThingClass.Build)
            {
                _onBackFull.Fire();
                _findConstructionPlace.Fire(cell.Thing.Uid.Uid);
                _craftBuilding.Fire(cell, OnBuildSucces, OnBuildCancel, null);
                _replaceSignals.CraftBuilding.Fire();
            }
            else
            {
                // Other items go to the "Belt" container, and OnCraftSuccess runs only once space
                // is found.
                var data1 = new InventoryObserver.Data
                {
                    Cells = new[] { cell },
                    ContainerId = "Belt",
                    OnSpaceEnough = OnCraftSuccess
                };

                _addItems.Fire(data1);
            }
        }

        /// <summary>
        /// Returns the fewest full crafts any ingredient allows, using whole division. It stops at
        /// the first zero, and returns int.MaxValue when no ingredient has an item.
        /// </summary>
        private int Count()
        {
            var min = int.MaxValue;

            foreach (var ingredient in _recipe.Ingredients)
            {
                if (ingredient.Item != null)
                {
                    var ingridientCount = _container.Count(ingredient.Thing) / ingredient.Amount;

                    if (ingridientCount == 0)
                    {
                        min = ingridientCount;
                        break;
                    }

                    if (ingridientCount < min)
                    {
                        min = ingridientCount;
                    }
                }
            }

            return min;
        }

        /// <summary>
        /// Experience, statistics and ingredient removal happen only after placement succeeds.
        /// </summary>
        private void OnBuildSucces()
        {
            _addExpirience.Fire(_recipe.Exp);

            var uid = _recipe.Result.Item.Uid.Uid;
            _analyticsRaft.OnCraftBuilding(uid);
            RemoveIngridients();

            _statisticsInc.Fire("craft.item." + _recipe.Uid);

            // Outside sandbox mode, the Radar alert appears unless IsBuild("Radar", 2) already
            // holds.
            if (SaveGameManager.SandboxEnabled == false && _recipe.Uid == "Radar" && !_builder.IsBuild("Radar", 2))
            {
                _transitions.Alert.Fire("BuildRadar");
            }     
        }

        private void CheckStatusStorage(string uid)
        {
            var changesData = new ChangesData(EffectType.maxLimit, 20, 0, string.Empty);
            if (uid.Equals("FoodStorage"))
                _characteristicsManager.Change("Hunger", changesData);
            else if (uid.Equals("WaterStorage"))
                _characteristicsManager.Change("Thirst", changesData);
            else if (uid.Equals("Canopy"))
                _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(0);
        }

        private void OnBuildCancel()
        {
            // Reopens the crafting window focused on the recipe whose placement was cancelled.
            _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue(_recipe.Uid));
        }

        private void OnCraftSuccess()
        {
            RemoveIngridients();
            _addExpirience.Fire(_recipe.Exp);

            _view.ShowHint(_recipe.Result.Amount, _recipe.Icon);
            _statisticsInc.Fire("craft.item." + _recipe.Uid);

            // Redraws the recipe so the unique-item checks see the new item.
            SetRecipe(_recipe);
            _beltManager.OnBelt(_recipe.Result.Item);
        }

        private void RemoveIngridients()
        {
            if (SaveGameManager.SandboxEnabled) return;

            var resultThingUid = _recipe.Result.Thing.Uid;
            // Matches the free tutorial build in OnCraft, so nothing is taken for it.
            if (QuestManager.TutorialStation == resultThingUid && !_builder.IsBuild(resultThingUid, 1))
            {
                return;
            }

            foreach (var ingredient in _recipe.Ingredients)
            {
                if (ingredient.Item != null)
                {
                    _container.Remove(ingredient.Thing, ingredient.Amount);
                }
            }
        }

        private void OnNotEnoughLevel()
        {
            SendRecipeCraftAnalytics();
            // A successful purchase runs UnlockRecipe, which adds the recipe with a MaxValue timer
            // so the next redraw offers the study.
            _signals.DublonSubtract.Fire(_recipe.UnlockCost, UnlockRecipe, null, "recipe_buy");
        }

        private void OnStudy()
        {
            // Only one study may run at a time.
            if (_isStudyInProgress)
            {
                _transitions.Alert.Fire("StudyInProgress");
                _isPopup = true;
                return;
            }

            // A new recipe is appended to both lists so they stay the same length. _recipeIndex is
            // not changed here; Refresh recomputes it in SetRecipe.
            if (_recipeIndex == -1)
            {
                _player.RecipeUids.Add(_recipe.Uid);
                // Finish time is now plus Time seconds in ticks; for example, 60 seconds is
                // 600,000,000 ticks.
                _player.RecipeTimers.Add(DateTime.Now.Ticks + _recipe.Time * TimeSpan.TicksPerSecond);
                _recipeIndexInProgress = _player.RecipeUids.Count - 1;
            }
            else
            {
                _player.RecipeTimers[_recipeIndex] = DateTime.Now.Ticks + _recipe.Time * TimeSpan.TicksPerSecond;
                _recipeIndexInProgress = _recipeIndex;
            }

            SetStudyInProgress(true);
            Refresh();
        }

        /// <summary>
        /// Returns the uid and whole seconds left for the shown recipe, or null when there is no
        /// entry, no timers or no time left.
        /// </summary>
        public StudyTimers GetStudyTimer()
        {
            if (_recipeIndex == -1)
                return null;

            if (_player == null || _player.RecipeTimers == null || _player.RecipeTimers.Count < 1)
                return null;
            

            var ticks = _player.RecipeTimers[_recipeIndex] - DateTime.Now.Ticks;
            var seconds = (int) (ticks / TimeSpan.TicksPerSecond);
            
            if (seconds <= 0)
                return null;

            return new StudyTimers(_player.RecipeUids[_recipeIndex], seconds);
        }

        private void Refresh()
        {
            if (_recipe != null)
                SetRecipe(_recipe);
        }

        /// <summary>
        /// Broadcasts the running state on RecipeStudyInProgress, the signal
        /// CraftRecipesStudiedManager also listens to.
        /// </summary>
        private void SetStudyInProgress(bool cond)
        {
            _isStudyInProgress = cond;
            _studyInProgress.Fire(cond);

            if (!cond)
                _recipeIndexInProgress = -1;
        }

        private void OnStudyComplete()
        {
            SendRecipeCraftAnalytics();
            SetStudyInProgress(false);
            Refresh();
        }

        private void SendRecipeCraftAnalytics()
        {
            if (_recipe != null)
            {
                _analyticsRaft.OnStudyRecipe(_recipe.Uid);
            }
        }

        /// <summary>
        /// The first timer still in the future and not MaxValue counts as the running study, and it
        /// also becomes the shown index.
        /// </summary>
        private void CheckStudyInProgress()
        {
            for (var i = 0; i < _player.RecipeTimers.Count; i++)
            {
                if (_player.RecipeTimers[i] > DateTime.Now.Ticks && _player.RecipeTimers[i] != long.MaxValue)
                {
                    _recipeIndex = i;
                    _recipeIndexInProgress = i;
                    SetStudyInProgress(true);
                    return;
                }
            }

            SetStudyInProgress(false);
        }
        /// <summary>
        /// Serves two paths: buying a locked recipe, which adds it as unlocked but unstudied, and
        /// finishing a study by setting its timer to now. The save is written before the redraw.
        /// </summary>
        private void UnlockRecipe()
        {
            if (_recipeIndex == -1)
            {
                _player.RecipeUids.Add(_recipe.Uid);
                _player.RecipeTimers.Add(long.MaxValue);
            }
            else
            {
                _player.RecipeTimers[_recipeIndex] = DateTime.Now.Ticks;
                SetStudyInProgress(false);
            }
            _playerManager.Save();
            SetRecipe(_recipe);
        }

        private void ResetRecipe()
        {
            CheckStudyInProgress();

            // First throws if the running uid is not among the item recipes.
            if (_isStudyInProgress && _isPopup)
            {
                var uid = _player.RecipeUids[_recipeIndexInProgress];
                var recipe = _items.Recipes.First(r => r.Uid == uid);
                SetRecipe(recipe);
            }
            else
            {
                _view.ResetRecipe();
            }
        }

        /// <summary>
        /// Only single-result items count, whether they are stored in a chest, already built or in
        /// the container.
        /// </summary>
        private bool CheckForUniqueBuildedItem()
        {
            return _recipe.Result.Item.Single && (_builder.IsItemInChest(_recipe.Result.Thing.Uid) ||
                _builder.IsItemAlreadyBuilded(_recipe.Result.Thing.Uid) ||
                _container.Contains(_recipe.Result.Thing));
        }

        /// <summary>
        /// Only tools count, whether they are in the container or stored in a chest.
        /// </summary>
        private bool CheckForUniqueTools()
        {
            return _recipe.Result.Item.Kind == ThingClass.Tools && (_container.Contains(_recipe.Result.Thing) ||
                                                                    _builder.IsItemInChest(_recipe.Result.Thing.Uid));
        }

        public void FocusOnButton(bool focus)
        {
            _view.FocusOnButton(focus);
        }

        /// <summary>
        /// Window-open signals obtained from the windows controller, for the alert popup and for
        /// reopening crafting.
        /// </summary>
        public class Transitions
        {
            public readonly Acme.Gui.Signals.OpenSignal<AlertPopupManager, string> Alert;
            public readonly Acme.Gui.Signals.OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>
                Crafting;

            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                Crafting = window.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
            }
        }

        /// <summary>
        /// Recipe uid and whole seconds left, as returned by GetStudyTimer.
        /// </summary>
        public class StudyTimers
        {
            public string Receipt;
            public int Time;
            
            public StudyTimers(string receipt,int time)
            {
                Receipt = receipt;
                Time = time;
            }
        }
    }
}
