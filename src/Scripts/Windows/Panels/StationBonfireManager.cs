/*
 * Runs a four-slot cooking station panel. The item in input cell 0 picks a recipe, cooking writes
 * the result into an output slot with a timer, and collecting moves it into the player's
 * container. Per-slot state lives in the station's LongEntry data: a condition (0 buyable, 1
 * empty, 2 cooking, 3 ready), a start timestamp and a duration in ticks, all bound by SetData.
 * Step advances the timers each tick. Dublon and video callbacks read the shared _index, and the
 * processes manager is kept tracking only the slot with the longest remaining time.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using DG.Tweening;
using Dublons.Signals;
using InteractableInterface.Signals;
using Plugins.Extensions.Acme.Utils;
using Quests;
using Spreadsheets;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Step runs only while IsPaused is false, and Attach must run before Listen because Listen and
    /// every filter read _instance.
    /// </summary>
    public class StationBonfireManager : IBackpack, IStepable, IPanel
    {
        /// <summary>
        /// Fixed identifier for this panel, independent of which station instance is shown.
        /// </summary>
        public String Uid
        {
            get { return "StationBonfire"; }
        }

        private readonly UIStationBonfirePanel _view;
        private readonly StationManager _stationManager;
        private readonly ProcessesManager _processesManager;
        private readonly LocalizationManager _localizationManager;
        private readonly AdvertiseShow _advertise;

        private readonly DragInventoryManagerExtendable _dragInventoryManager;
        private readonly SelectionManager _selection;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private readonly StatisticsInc _statisticsInc;
        private readonly Transitions _transitions;
        private readonly TutorialManager _tutorialManager;
        private readonly AddItem _addItem;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly DublonSignals _dublonSignals;

        /// <summary>
        /// Slot chosen by the latest buy, first-buy or speed-up request. The asynchronous callbacks
        /// read it back, so a second request made before a callback arrives redirects that callback
        /// to the newer slot.
        /// </summary>
        private int _index;
        private StationInstance _instance;
        /// <summary>
        /// Holds the first consumed item of each recipe at the same index as _instance.Recipes,
        /// which lets FilterClick map a matched item index straight to a recipe.
        /// </summary>
        private Item[] _items;

        /// <summary>
        /// The three arrays are filtered from the same Data list, and slot i is taken to mean entry
        /// i in each of them.
        /// </summary>
        private LongEntry[] _cellConditions;
        private LongEntry[] _cellTimestamps;
        private LongEntry[] _cellDurations;
        /// <summary>
        /// Slot index to highlight next, as chosen by SetNext; -1 when no slot is cooking or ready.
        /// </summary>
        private LongEntry _recipe;

        /// <summary>
        /// Indexed by the number of buyable slots, so counts 0 to 4 for the four slots fit its five
        /// entries.
        /// </summary>
        private readonly int[] _costs = new int[5];

        /// <summary>
        /// Bundles the popup openers this panel fires: a plain alert by key, the not-enough-space
        /// prompt with continuation actions, and the yes/no prompt before a video.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<NotEnoughSpacePopupManager, System.Action[]> NotEnoughSpaceOpen;
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesVideo;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                NotEnoughSpaceOpen = window.Window<NotEnoughSpacePopupManager, System.Action[]>();
                YesVideo = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }
        
        public StationBonfireManager(UIStationBonfirePanel view,
            DragInventoryManagerExtendable dragInventoryManager, SelectionManager selection, StackContainer container, UIDragItem dragItem, StatisticsInc statisticsInc, Transitions transitions, TutorialManager tutorialManager, AddItem addItem, StationManager stationManager, UpdateInterfaceTree updateTree, ProcessesManager processesManager, DublonSignals dublonSignals, LocalizationManager localizationManager, AdvertiseShow advertise)
        {
            _view = view;
            _stationManager = stationManager;
            _processesManager = processesManager;
            _localizationManager = localizationManager;
            _advertise = advertise;
            _dragInventoryManager = dragInventoryManager;
            _selection = selection;
            _container = container;
            _dragItem = dragItem;
            _statisticsInc = statisticsInc;
            _transitions = transitions;
            _tutorialManager = tutorialManager;
            _addItem = addItem;
            _updateTree = updateTree;
            _dublonSignals = dublonSignals;
        }

        /// <summary>
        /// Caches the station that is current at attach time. Everything later works on this
        /// instance until the next Attach.
        /// </summary>
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
            RefreshAvailableItems();
        }

        /// <summary>
        /// Last speed-up price per slot, written by Step while a slot cooks and charged by
        /// OnSpeedUp.
        /// </summary>
        private int[] _speedUpCost = new int[4];

        /// <summary>
        /// Counts slots still at condition 0 and uses that count as the index into _costs. With two
        /// slots bought and two still buyable, the price is _costs[2].
        /// </summary>
        private int GetCost()
        {
            var emptySlots = 0;
            for (var i = 0; i < _cellConditions.Length; i++) 
                if (_cellConditions[i].Value == 0)
                    emptySlots++;
            return _costs[emptySlots];
        }

        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// Order matters: SetData must bind the slot arrays before RefreshSlots and GetCost read
        /// them.
        /// </summary>
        public void Listen()
        {
            _selection.PutFilter(PutFilter);
            _selection.Filter(FilterClick);
            _selection.Listen(Refresh);

            _selection.Register(new [] { _instance.StorageInput } );
            _selection.Register(new [] { _instance.StorageOutput } );

            var title = _localizationManager.Get("Station.Manufacture", _instance.Name);

            _view.Listen(title, OnCollect, _dragItem, OnBack, OnCook, OnBuy, OnSpeedUp, OnFirstBuy, OnDropZone);
            _view.ContainerListen(OnClick, OnDrag, _instance.StorageInput);
            _view.ContainerListen(null, null, _instance.StorageOutput);

            _container.Listen(_view.Refresh);

            _selection.Refresh();

            SetData();
            Refresh();
            RefreshSlots();
            // Restores the manufacture recipe from whatever item is already in input cell 0 when
            // the panel opens.
            if (_instance.StorageInput.Cells[0].Thing != null)
            {
                _instance.Manufacture.Recipe = GetRecipe();
            }
            _view.SetCostBuyCells(GetCost(), true);
            if (_instance.Recipes.Length > 0)
            {
                _view.UpdateInteractable(_instance.Recipes[0]);
            }
        }

        public void Unlisten()
        {
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _selection.Unlisten(Refresh);

            _selection.Unregister(new [] { _instance.StorageInput });
            _selection.Unregister(new [] { _instance.StorageOutput });

            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);

            _container.Unlisten(_view.Refresh);

            _view.Unlisten();
        }

        /// <summary>
        /// Remembers the slot, then asks for confirmation. ShowVideo runs only if the player
        /// answers yes.
        /// </summary>
        private void OnFirstBuy(int index)
        {
            _index = index;
            var paused = new YesNoPopupManager.Data
            {
                Uid = "ProductionSlot",
                OnYes = ShowVideo
            };
            _transitions.YesVideo.Fire(paused);
        }

        private void ShowVideo()
        {
            _advertise.ShowVideo("OpenFirstSlot", OnEnoughOnBuy, _instance.Name);
        }
        
        /// <summary>
        /// Video callback. Only a finished video unlocks the slot; skipped or failed results leave
        /// it at condition 0.
        /// </summary>
        private void OnEnoughOnBuy(Result result)
        {
            if (result != Result.Finished)
            {
                return;
            }
            _cellConditions[_index].Value = 1;
            Refresh();
            RefreshSlot(_index);
            _view.SetCostBuyCells(GetCost(), true);
        }
        /// <summary>
        /// Stepping stops whenever the view object is inactive in the hierarchy, so timers are not
        /// redrawn while hidden. Stored timestamps keep real time regardless.
        /// </summary>
        public bool IsPaused { get { return !_view.gameObject.activeInHierarchy; } }

        /// <summary>
        /// Each slot's remaining time is derived from wall-clock ticks, not accumulated per tick,
        /// so it stays correct across pauses.
        /// </summary>
        public void Step()
        {
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 3)
                {
                    _view.SetBlink(i, true);
                }
                else
                {
                    if (_cellConditions[i].Value == 2)
                    {
                        // Remaining ticks are the stored duration minus the time since the start.
                        // A 30 s cook stores 300,000,000 ticks, and after 12 s it leaves
                        // 180,000,000.
                        var difference = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);
                        if (difference <= 0)
                        {
                            // Marks the slot ready and zeroes its duration so ProcessesCount stops
                            // counting it. The continue skips the blink reset, so blinking starts
                            // on the next Step.
                            _cellConditions[i].Value = 3;
                            RefreshSlot(i);
                            _updateTree.Fire();
                            _cellDurations[i].Value = 0;
                            continue;
                        }
                        // Dividing by 10,000,000 ticks per second truncates: 180,000,000 ticks
                        // shows 18 seconds, and 9,999,999 shows 0.
                        var seconds = (int)(difference / 10000000); 
                        _view.SetTimer(i, seconds);
                        _speedUpCost[i] = Cost.GetInt(seconds);
                        _view.SetCostSpeedUp(i, _speedUpCost[i]);
                    }
                    // Reached for buyable, empty and still-cooking slots, which never blink.
                    _view.SetBlink(i, false);
                }
            }
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);

            RefreshPanel();
        }

        /// <summary>
        /// FindEmptyOrFirst returns 0, so a drop on the zone always targets input cell 0.
        /// </summary>
        private void OnDropZone()
        {
            OnDrag(FindEmptyOrFirst(_instance.StorageInput), _instance.StorageInput);
            _view.InputStorageInteractableClick();
            _updateTree.Fire();
        }

        /// <summary>
        /// An empty input cell clears the recipe display. Otherwise the recipe is looked up from
        /// the item it holds.
        /// </summary>
        private void RefreshPanel()
        {
            if (_instance.StorageInput.Cells[0].Thing == null)
            {
                _view.ResetRecipe();
            }
            else
            {
                var recipe = GetRecipe();

                _view.SetRecipe(recipe);
                _view.UpdateInteractable(recipe);
            }
        }

        /// <summary>
        /// Rebuilt after each collect so the drag inventory offers only items some recipe consumes
        /// first.
        /// </summary>
        private void RefreshAvailableItems()
        {
            _items = new Item[_instance.Recipes.Length];
            for (var i = 0; i < _items.Length; i++)
                _items[i] = _instance.Recipes[i].Consume[0].Item;
            _dragInventoryManager.SetAvailableItems(_items);
        }

        /// <summary>
        /// Returns false to refuse a put. Output storage never accepts puts. Into an occupied input
        /// cell, the selected stack must exist, match the cell's item uid and fit within the stack
        /// size, and a recipe must already be chosen.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null)
            {
                if ((storage != null) && (storage.Storage.Uid == _instance.StorageOutput.Uid))
                {
                    return false;
                }
                if ((storage != null) && (storage.Storage.Uid == _instance.StorageInput.Uid) && (cell != null) &&
                    (cell.Thing != null))
                {
                    if (_instance.Manufacture.Recipe == null)
                    {
                        return false;
                    }
                    var selected = storage.Storage.Selected;
                    if ((selected == null) || (selected.Thing == null))
                    {
                        return false;
                    }
                    if (selected.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                    {
                        return false;
                    }
                    if (cell.Thing == null)
                    {
                        return true;
                    }
                    // With a stack size of 20, 15 in the cell plus 10 selected is refused, while
                    // 15 plus 5 fits.
                    if (cell.Quantity + selected.Quantity > selected.Thing.StackSize)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Refuses all clicks on a station with no recipes and all clicks on output storage. An
        /// occupied input cell is accepted only if its item matches a recipe's first ingredient.
        /// </summary>
        private bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            if (_instance.Recipes.Length == 0) 
                return false;
            if ((_instance != null) && (_instance.StorageOutput != null) && (storage != null))
            {
                if (storage.Storage.Uid == _instance.StorageOutput.Uid)
                {
                    return false;
                }
                if ((storage.Storage.Uid == _instance.StorageInput.Uid) && (cell != null) && (cell.Thing != null))
                {
                    var isMatching = false;
                    var itemIndexInRecipe = 0;
                    for (var i = 0; i < _items.Length; i++)
                    {
                        if (cell.Thing.Uid == _items[i].Uid)
                        {
                            isMatching = true;
                            itemIndexInRecipe = i;
                            break;
                        }
                    }
                    // When nothing matched, itemIndexInRecipe stays 0, so recipe 0 is still set
                    // and shown before the click is refused.
                    _instance.Manufacture.Recipe = _instance.Recipes[itemIndexInRecipe];
                    _view.UpdateInteractable(_instance.Manufacture.Recipe);
                    return isMatching;
                }
            }
            return true;
        }

        private void OnClick(Int32 index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        /// <summary>
        /// Acts only when the selection accepted the drag and the target cell ended up holding an
        /// item. It then counts a statistic keyed by station name and item uid and refreshes the
        /// shown recipe.
        /// </summary>
        private void OnDrag(Int32 index, IStorage storage)
        {
            if (!_selection.OnDrag(index, storage))
            {
                return;
            }
            if (storage.Cells[index].Thing == null)
            {
                return;
            }
            var key = _instance.Name + ".Input." + storage.Cells[index].Thing.Uid.Uid;
            _statisticsInc.Fire(key);
            SetRecipe();
        }

        private int FindEmptyOrFirst(IStorage storage)
        {
            return 0;
        }

        private void SetRecipe()
        {
            var recipe = GetRecipe();
            _view.SetRecipe(recipe);
        }

        /// <summary>
        /// Picks the first recipe whose first consumed item equals the item in input cell 0. An
        /// item matching no recipe leaves index at -1, and the array access then throws
        /// IndexOutOfRangeException.
        /// </summary>
        private StationRecipe GetRecipe()
        {
            var item = _instance.StorageInput.Cells[0].Thing;
            var index = -1;
            for (var i = 0; i < _instance.Recipes.Length; i++)
            {
                if (_instance.Recipes[i].Consume[0].Item == item)
                {
                    index = i;
                    break;
                }
            }
            return _instance.Recipes[index];
        }

        /// <summary>
        /// Collects output slot index into the player's container. When space is short, the popup
        /// carries OnExtend as a continuation, so the item is still taken if the player chooses
        /// that action.
        /// </summary>
        private void OnCollect(int index)
        {
            var cell = _instance.StorageOutput.Cells[index];
            if (cell.Thing == null)
            {
                return;
            }
            if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
            {
                _transitions.NotEnoughSpaceOpen.Fire(new System.Action[] { () => OnExtend(cell, index) });
                return;
            }
            OnExtend(cell, index);
        }

        private void OnExtend(Cell cell, int index)
        {
            _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);

            _selection.Refresh();
            RefreshAvailableItems();
            OnExtendBase(cell, index);
        }

        /// <summary>
        /// The amount text and icon are read before cell.Reset, which clears the cell they come
        /// from.
        /// </summary>
        private void OnExtendBase(Cell cell, int index)
        {
            var amount = "+" + cell.Quantity;
            var icon = cell.Thing.Icon;
            cell.Reset();
            
            _instance.StorageOutput.Fire();
            
            // A collected slot returns to empty (1), not buyable (0), so it can cook again at
            // once.
            _cellConditions[index].Value = 1;
            _view.ShowHint(index, amount, icon);
            
            RefreshSlot(index);
            Refresh();
            SetNext();
        }

        /// <summary>
        /// Moves the whole input stack back to the container and empties input cell 0.
        /// </summary>
        private void OnBack()
        {
            var cell = _instance.StorageInput.Cells[0];
            _container.Put(cell.Thing.Uid, cell.Quantity);
            cell.Reset();
            Refresh();
            _dragInventoryManager.Refresh();
        }

        /// <summary>
        /// Cooks into the first empty slot. With none free, a popup explains why, in priority
        /// order: a slot can be bought, then a result can be taken, else everything is still
        /// cooking.
        /// </summary>
        private void OnCook()
        {
            var index = FindEmpty();
            if (index == -1)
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
            }
            else
            {
                // The process-limit check is skipped for the FishFried recipe until the tutorial
                // reaches step 5.
                if (!(_instance.Manufacture.Recipe.Result[0].Thing.Uid == "FishFried") || _tutorialManager.CurrentTutorial() >= 5)
                {
                    // The limit applies only when this station has no running process yet. A
                    // station already cooking keeps its single tracked process.
                    if (ProcessesCount() == 0 && _processesManager.IsLimit())
                    {
                        _processesManager.ShowNeedMore();   
                        return;
                    }
                }
                var recipe = _instance.Manufacture.Recipe;
                var input = _instance.StorageInput.Cells[0];
                // With 5 in input and a consumption of 2, 3 stay. With exactly 2, left is 0 and
                // the cell is emptied.
                var left = input.Quantity - recipe.Consume[0].Amount;
                if (left > 0)
                    input.Set(recipe.Consume[0].Item, left);
                else
                    input.Reset();
                // The result is written to the output cell immediately. Condition 2 marks it as
                // cooking until Step or a speed-up promotes it to 3.
                _instance.StorageOutput.Cells[index].Set(recipe.Result[0].Item, recipe.Result[0].Amount);
                _cellConditions[index].Value = 2;
                // Recipe duration is in seconds and is stored as ticks below, so 45 becomes
                // 450,000,000.
                var duration = recipe.Duration;

                // дествие 
                var key = _instance.Name + ".Cook." + recipe.Result[0].Thing.Uid;
                _statisticsInc.Fire(key);


                // реальное время начала готовки и время готовки 
                _cellDurations[index].Value = duration*10000000L;
                _cellTimestamps[index].Value = DateTime.Now.Ticks;

                // Runs after the duration is stored so ProcessesCount and FindByOrded already
                // include this slot.
                RefreshProcessesOnCook(index);

                // обновление панели
                Refresh();
                RefreshSlot(index);
                SetNext();

                _view.UpdateTree();
            }
        }

        /// <summary>
        /// OnEnoughOnBuy runs only if the dublon subtraction succeeds. The price is computed before
        /// the slot is unlocked.
        /// </summary>
        private void OnBuy(int index)
        {
            _index = index;
            _dublonSignals.DublonSubtract.Fire(GetCost(), OnEnoughOnBuy, null, _instance.Name + ".buy_craft_cell");
        }

        /// <summary>
        /// Dublon callback. Unlike the video path, it does not refresh the input or output panels.
        /// </summary>
        private void OnEnoughOnBuy()
        {
            _cellConditions[_index].Value = 1;
            RefreshSlot(_index);
            _view.SetCostBuyCells(GetCost(), true);
        }

        /// <summary>
        /// Charges the price Step last computed for this slot, which can be up to one tick stale.
        /// </summary>
        private void OnSpeedUp(int index)
        {
            _index = index;
            _dublonSignals.DublonSubtract.Fire(_speedUpCost[index], OnEnoughOnSpeedUp, null, _instance.Name + ".speedup_craft_cell");
        }

        private void OnEnoughOnSpeedUp()
        {
            // Runs before the duration is zeroed because ProcessesCount and FindByOrded must still
            // see this slot as cooking.
            RefreshProcessesOnSpeedUp(_index);

            _cellConditions[_index].Value = 3;
            RefreshSlot(_index);
            _cellDurations[_index].Value = 0;
            SetNext();
        }

        private void ShowPopup(string key)
        {
            _transitions.Alert.Fire(key);
        }

        /// <summary>
        /// The panel is built for exactly four slots. _speedUpCost and _costs are sized for that,
        /// so any other count is rejected here.
        /// </summary>
        private void RefreshSlots()
        {
            if (_cellConditions.Length != 4)
            {
                throw new Exception("[StationBonfireManager] RefreshSlots - длина массива задана неправильно!");
            }
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                RefreshSlot(i);
            }
        }

        /// <summary>
        /// Slots 0 and 1 show no item. Slots 2 and 3 show the output cell's item with the
        /// uppercased Take caption.
        /// </summary>
        private void RefreshSlot(int index)
        {
            var condition = (int)_cellConditions[index].Value;
            _view.RefreshSlot(index, condition);
            switch (condition)
            {
                case 0:
                case 1:
                    _view.ResetItem(index);
                    break;
                case 2:
                case 3:
                    var cell = _instance.StorageOutput.Cells[index];
                    var caption = _localizationManager.Get("Buttons.Take").ToUpper();
                    _view.SetItem(index, cell.Thing, cell.Quantity, caption);
                    break;
            }
        }

        /// <summary>
        /// A single cooking slot simply starts its process. Otherwise, if the new slot outlasts all
        /// others, the process of the previous longest (now second) is replaced by one for the new
        /// slot.
        /// </summary>
        private void RefreshProcessesOnCook(int index)
        {
            if (ProcessesCount() == 1)
            {
                StartProcess(index);
            }
            else
            {
                // Idle slots have duration 0 and yield a negative remaining time, so they sort
                // below any cooking slot.
                var indexOfMax = FindByOrded(0);
                D.Plain("Max = " + indexOfMax).Green.Log();
                if (index == indexOfMax)
                {
                    var indexOfSecond = FindByOrded(1);
                    D.Plain("Second = " + indexOfSecond).Green.Log();
                    DeleteProcess(indexOfSecond);
                    StartProcess(indexOfMax);
                }
            }
        }

        /// <summary>
        /// Mirror of the cook case: the sped-up slot's process is removed, and if it was the
        /// longest, the second-longest slot gets a process instead.
        /// </summary>
        private void RefreshProcessesOnSpeedUp(int index)
        {
            if (ProcessesCount() == 1)
            {
                DeleteProcess(index);
            }
            else
            {
                var indexOfMax = FindByOrded(0);
                D.Plain("Max = " + indexOfMax).Green.Log();
                if (index == indexOfMax)
                {
                    var indexOfSecond = FindByOrded(1);
                    D.Plain("Second = " + indexOfSecond).Green.Log();
                    DeleteProcess(indexOfMax);
                    StartProcess(indexOfSecond);
                }
            }
        }

        /// <summary>
        /// Returns the slot holding the rank-th largest remaining time. For remaining [-5, 300,
        /// 500, 100], rank 0 gives slot 2 and rank 1 gives slot 1. Equal times resolve to the
        /// lowest slot index.
        /// </summary>
        private int FindByOrded(int index)
        {
            var durations = new long[_cellDurations.Length];
            for (var i = 0; i < durations.Length; i++)
                durations[i] = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);
            var value = durations.OrderByDescending(d => d).ToArray()[index];
            for (var i = 0; i < durations.Length; i++)
                if (durations[i] == value)
                    return i;
            return -1;
        }

        private void StartProcess(int index)
        {
            var value = _cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value);
            // Remaining ticks divided by TicksPerSecond gives whole seconds, truncated.
            // DeleteProcess matches the process by the same conversion.
            _processesManager.StartProcess(value / TimeSpan.TicksPerSecond);
        }

        private void DeleteProcess(int index)
        {
            var value = _cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value);
            _processesManager.RemoveProcessByTime(value / TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// A nonzero duration marks a slot as cooking. Step and OnEnoughOnSpeedUp zero it when the
        /// slot becomes ready.
        /// </summary>
        private int ProcessesCount()
        {
            return _cellDurations.Count(t => t.Value != 0);
        }

        /// <summary>
        /// Returns the first slot at condition 1, or -1 when none is free.
        /// </summary>
        private int FindEmpty()
        {
            var index = -1;
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value != 1) 
                    continue;
                index = i;
                break;
            }
            return index;
        }

        private Condition GetCondition()
        {
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value != 0) 
                    continue;
                return Condition.CanBuy;
            }
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value != 3) 
                    continue;
                return Condition.CanTake;
            }
            return Condition.InProgress;
        }

        private enum Condition
        {
            CanBuy,
            CanTake,
            InProgress
        }

        /// <summary>
        /// Keys are matched by substring, so every entry whose key contains the word lands in that
        /// array, in Data order. First throws InvalidOperationException if no key equals Recipie.
        /// </summary>
        private void SetData()
        {
            _cellConditions = _instance.Data.Where(d => d.Key.Contains("Cell")).ToArray();
            _cellTimestamps = _instance.Data.Where(d => d.Key.Contains("Timestamp")).ToArray();
            _cellDurations = _instance.Data.Where(d => d.Key.Contains("Duration")).ToArray();
            _recipe = _instance.Data.First(d => d.Key == "Recipie");
        }

        /// <summary>
        /// A ready slot wins outright. Otherwise the cooking slot with the least remaining time is
        /// chosen, and -1 is stored if none is cooking.
        /// </summary>
        private void SetNext()
        {
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value != 3)
                    continue;
                _recipe.Value = i;
                return;
            }
            long maxTimestamp = Int64.MaxValue;
            var index = -1;
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value != 2)
                    continue;
                var difference = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);

                // maxTimestamp holds the smallest remaining time found so far. Equal times keep
                // the earlier slot.
                if (difference >= maxTimestamp) 
                    continue;
                
                maxTimestamp = difference;
                index = i;
            }

            _recipe.Value = index;
        }
    }
}
