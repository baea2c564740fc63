/*
 * Runs one placed station from its static Station config plus a saved LongEntry array, choosing
 * its behaviour from the Kind string. The constructor picks the storages for that kind, hooks
 * storage listeners and builds the matching manufacture; those listeners keep StoragesState
 * current and raise OnStoregesState when it changes. Refresh is then called with a timestamp to
 * advance production by the time elapsed since the saved Timestamp entry, starting or removing
 * ProcessesManager processes and firing statistics. The timer helpers read the Timestamp and
 * Duration entries straight from Data, and Unlisten detaches the storage listeners set up by the
 * constructor.
 */
using System;
using System.Linq;
using Things.Models;
using UnityEngine;
using Manufactures;
using Survival.Signals;
using Survival01;
using Survival.Controllers;
using Cell = Containers.Models.Cell;

namespace Survival.Models
{
    public class StationInstance
    {
        public enum StoragesStateEnum
        {
            None,
            Empty,
            FilledOut
        }

        /// <summary>
        /// Raised by the StoragesState setter only when the value changes, not by IsEmptyStorages.
        /// </summary>
        public event Action<StoragesStateEnum> OnStoregesState;

        /// <summary>
        /// Set true by Refresh once the recipe becomes satisfiable, and false when it stops being
        /// satisfiable; OnPutItem starts a process only while this is false.
        /// </summary>
        private bool _isStart;
        /// <summary>
        /// Step count cached at the end of each Refresh; Refresh uses the previous value when it
        /// computes the time to remove from ProcessesManager.
        /// </summary>
        private int _calculateSteps;

        public readonly String Uid;
        private readonly Station _station;

        public readonly Containers.IStorage StorageInput;
        public readonly Containers.IStorage StorageOutput;
        public readonly LongEntry[] Data;

        private readonly Acme.Analytics.AnalyticsManager _analitics;

        private readonly Statistics.Signals.StatisticsAdd _statisticsAdd;
        private readonly ProcessesManager _processesManager;
        private readonly AddItem _addItem;
        /// <summary>
        /// Saved entry keyed "Timestamp", or null when Data has none; Refresh and the LotteryBox
        /// case read it directly.
        /// </summary>
        private readonly LongEntry _timestamp;
        /// <summary>
        /// Saved recipe index keyed "Recipie"; when it is null, SetReciept falls back to recipe 0.
        /// </summary>
        private readonly LongEntry _currentReciept;

        public readonly IManufacture Manufacture;
        public readonly Heat Heat;

        private StoragesStateEnum _storageState;

        public string Name { get { return _station.Uid; } }

        public string Kind { get { return _station.Kind; } }

        public StationRecipe[] Recipes { get { return _station.Recipes; } }

        public StationUpgrade[] Upgrades { get { return _station.Upgrades; } }

        public int[] Costs { get { return _station.SlotCosts; } }

        public int CalculateSteps { get { return _calculateSteps; } }

        public StoragesStateEnum StoragesState
        {
            get { return _storageState; }
            private set
            {
                if (_storageState != value)
                {
                    _storageState = value;
                    if (OnStoregesState != null)
                        OnStoregesState(value);
                }
            }
        }

        /// <summary>
        /// Expects storage[0] and storage[1] for the kinds that use an input and an output storage,
        /// and storage[0] alone for Fabric, Collector and the chest kinds. Manufacture is assigned
        /// before SetReciept runs, because SetRecipe writes to it.
        /// </summary>
        public StationInstance(String uid, Station station, Containers.IStorage[] storage, LongEntry[] data, Acme.Analytics.AnalyticsManager analitics,CollectItems collectItems, Statistics.Signals.StatisticsAdd statisticsAdd,ProcessesManager processesManager,AddItem addItem)
        {
            Uid = uid;
            Data = data;
            _analitics = analitics;
            _statisticsAdd = statisticsAdd;
            _processesManager = processesManager;
            _addItem = addItem;
            _station = station;
            _timestamp = Data.SingleOrDefault(x => x.Key == "Timestamp");
            _currentReciept = Data.SingleOrDefault(f => f.Key == "Recipie");
            switch (station.Kind)
            {
                case "Manufacture":
                    StorageInput = storage[0];
                    StorageOutput = storage[1];
                    // Input changes go to OnPutItem, so filling a Manufacture can start a process
                    // or send items back.
                    StorageInput.Listen(OnPutItem);
                    StorageOutput.Listen(CheckFill);
                    // Sets the initial StoragesState, which SetReciept then checks before it
                    // restores a saved recipe.
                    CheckFill();
                    var manufacture = new Manufactures.Manufacture(Name, _analitics,OnCraft)
                    {
                        Input = StorageInput.Cells,
                        Output = StorageOutput.Cells,
                        Progress = Data.SingleOrDefault(x => x.Key == "Progress")
                    };
                    Manufacture = manufacture;
                    SetReciept();
                    break;
                case "StationBonfire":
                    StorageInput = storage[0];
                    StorageOutput = storage[1];
                    StorageInput.Listen(CheckFill);
                    StorageOutput.Listen(CheckFill);
                    Manufacture = new Manufactures.Manufacture(Name, _analitics,OnCraft)
                    {
                        Input = StorageInput.Cells,
                        Output = StorageOutput.Cells
                    };
                    // A Cell0 value of 0 marks a bonfire that was never set up. It is set to 1 and
                    // the saved recipe to -1, so SetRecipe later leaves Manufacture.Recipe unset.
                    var idleEntry = data.Single(x => x.Key == "Cell0");
                    if (idleEntry.Value == 0)
                    {
                        idleEntry.Value = 1;
                        var recipte = Data.Single(x => x.Key == "Recipie");
                        recipte.Value = -1;
                    }
                    // The first input cell holds at most one item.
                    StorageInput.Cells[0].SetStackSize(1);
                    break;
                case "StationUpgradable":
                    StorageInput = storage[0];
                    StorageOutput = storage[1];
                    StorageInput.Listen(CheckFill);
                    StorageOutput.Listen(CheckFill);
                    Manufacture = new Manufactures.Manufacture(Name, _analitics,OnCraft)
                    {
                        Input = StorageInput.Cells,
                        Output = StorageOutput.Cells
                    };
                    var idleEntryUpgradable = data.Single(x => x.Key == "Cell0");
                    if (idleEntryUpgradable.Value == 0)
                    {
                        idleEntryUpgradable.Value = 1;
                        var recipte = Data.Single(x => x.Key == "Recipie");
                        recipte.Value = -1;
                    }
                    StorageInput.Cells[0].SetStackSize(1);
                    // Entries whose key contains "Cell" hold -1 when the slot is inactive. Active
                    // slots are counted as 4 minus the inactive ones. If that differs from
                    // station.Slots, every entry at index Slots or above is set to -1. Example:
                    // Slots 2 and Cell0..Cell3 all 0 gives 4 active, which differs from 2, so
                    // Cell2 and Cell3 become -1. Entries below Slots are left as they are.
                    var listAllCells = data.Where(x => x.Key.Contains("Cell")).ToArray();
                    var countActiveCells = listAllCells.Count(x => x.Value == -1);
                    countActiveCells = 4 - countActiveCells;
                    if (countActiveCells != station.Slots)
                    {
                        for (var i = 0; i < listAllCells.Length; i++)
                        {
                            if (i >= station.Slots)
                                listAllCells[i].Value = -1;
                        }
                    }
                    break;
                case "Christmas":
                    StorageInput = storage[0];
                    StorageOutput = storage[1];
                    StorageInput.Listen(CheckFill);
                    StorageOutput.Listen(CheckFill);
                    CheckFill();
                    Manufacture = new Manufactures.Manufacture(Name, _analitics,OnCraft)
                    {
                        Input = StorageInput.Cells,
                        Output = StorageOutput.Cells
                    };
                    SetReciept();
                    break;
                case "Fabric":
                    StorageOutput = storage[0];
                    StorageOutput.Listen(CheckFill);
                    CheckFill();
                    var Fabric = new Fabric(Name, _analitics)
                    {
                        Output = StorageOutput.Cells,
                        Progress = Data.SingleOrDefault(x => x.Key == "Progress")
                    };
                    Manufacture = Fabric;
                    SetReciept();
                    break;
                case "Collector":
                    StorageOutput = storage[0];
                    StorageOutput.Listen(CheckFill);
                    CheckFill();
                    var collector = new Collector(Name, _analitics)
                    {
                        Output = StorageOutput.Cells,
                        Progress = Data.SingleOrDefault(x => x.Key == "Progress")
                    };
                    // Collection events for every station arrive here, and only those whose uid
                    // matches this instance are passed to the collector.
                    collectItems.Listen((u, item, count) =>
                    {
                        if (u == Uid)
                            collector.OnCollect(item, count);
                    });
                    Manufacture = collector;
                    SetReciept();
                    break;
                case "Chest":
                case "ChestExtendable":
                    StorageInput = storage[0];
                    break;
                case "LotteryBox":
                    // The Duration entry is overwritten on every construction, but the start
                    // timestamp is set only once, so the countdown carries on from the first
                    // creation.
                    var currentTime = data.First(x => x.Key == "Duration").Value = 1800000000L;
                    if (_timestamp.Value == 0)
                    {
                        _timestamp.Value = DateTime.Now.Ticks;
                    }
                    break;
            }
        }

        /// <summary>
        /// When the process limit is reached, every input item goes back to the backpack and a
        /// prompt is shown. Otherwise a process lasting Duration times the craftable step count is
        /// registered, but only if the recipe can be made and no run is marked as started.
        /// </summary>
        private void OnPutItem()
        {
            if (_processesManager.IsLimit())
            {
                ReturnItemsToBackPack();
                _processesManager.ShowNeedMore();
            }
            else
            {
                CheckStorages(StorageInput, StorageOutput);
                if (Manufacture.RecipeIsActual() && !_isStart)
                {
                    _processesManager.StartProcess(Manufacture.Duration*Manufacture.CalculateSteps());
                }
            }
        }

        /// <summary>
        /// Undoes the subscriptions the constructor made for each kind; only Manufacture also had
        /// OnPutItem attached. Other kinds, such as chests, have nothing to detach.
        /// </summary>
        public void Unlisten()
        {
            switch (_station.Kind)
            {
                case "Manufacture":
                case "StationBonfire":
                case "StationUpgradable":
                    if (StorageInput == null || StorageOutput == null)
                        return;
                    if (_station.Kind == "Manufacture")
                        StorageInput.Unlisten(OnPutItem);
                    StorageInput.Unlisten(CheckFill);
                    StorageOutput.Unlisten(CheckFill);
                    break;
                case "Christmas":
                    if (StorageInput == null || StorageOutput == null)
                        return;
                    StorageInput.Unlisten(CheckFill);
                    StorageOutput.Unlisten(CheckFill);
                    break;
                case "Fabric":
                case "Collector":
                    if (StorageOutput == null)
                        return;
                    StorageOutput.Unlisten(CheckFill);
                    break;
            }
        }

        /// <summary>
        /// Storage listener. For StationBonfire and StationUpgradable it is hooked up, but it
        /// leaves the state unchanged.
        /// </summary>
        private void CheckFill()
        {
            switch (_station.Kind)
            {
                case "Manufacture":
                case "Christmas":
                    CheckStorages(StorageInput, StorageOutput);
                    break;
                case "Fabric":
                case "Collector":
                    CheckStorages(StorageOutput);
                    break;

            }

        }

        /// <summary>
        /// Each input cell is emptied, and any thing it held is first added back through the
        /// AddItem signal with its quantity.
        /// </summary>
        private void ReturnItemsToBackPack()
        {
            foreach (var cell in StorageInput.Cells)
            {
                if (cell.Thing != null)
                    _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                cell.Remove(cell.Quantity);
            }
        }

        private void OnCraft(string uid,int amount)
        {
            _statisticsAdd.Fire("craft.item."+uid, amount);
        }

        /// <summary>
        /// A saved recipe index is applied only while the storages are FilledOut; with no saved
        /// entry, recipe 0 is selected.
        /// </summary>
        public void SetReciept()
        {
            if (_currentReciept != null)
            {
                if (StoragesState == StoragesStateEnum.FilledOut)
                    SetRecipe((int)_currentReciept.Value);
            }
            else
            {
                SetRecipe(0);
            }
        }

        /// <summary>
        /// FilledOut as soon as any cell in any of the given storages is non-empty, otherwise
        /// Empty; the assignment goes through the setter, so listeners are told of changes.
        /// </summary>
        private void CheckStorages(params Containers.IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                foreach (var cell in storage.Cells)
                {
                    if (!cell.IsEmpty())
                    {
                        StoragesState = StoragesStateEnum.FilledOut;
                        return;
                    }
                }
            }
            StoragesState = StoragesStateEnum.Empty;
        }

        /// <summary>
        /// Computes the same result as CheckStorages but writes the backing field directly, so
        /// OnStoregesState is not raised.
        /// </summary>
        public StoragesStateEnum IsEmptyStorages(params Containers.IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                foreach (var cell in storage.Cells)
                {
                    if (!cell.IsEmpty())
                    {
                        _storageState = StoragesStateEnum.FilledOut;
                        return StoragesStateEnum.FilledOut;
                    }
                }
            }
            _storageState = StoragesStateEnum.Empty;
            return StoragesStateEnum.Empty;
        }

        /// <summary>
        /// A zero saved timestamp is first replaced by the given one, so the first call advances by
        /// 0; a negative delta (clock moved back) is also clamped to 0.
        /// </summary>
        public void Refresh(long timestamp)
        {
		
            if (_timestamp.Value == 0)
            {
                _timestamp.Value = timestamp;
            }

            var delta =(int)(timestamp - _timestamp.Value);
            delta = delta>=0 ? delta : 0;
            if (!Manufacture.RecipeIsActual())
            {
                // The recipe can no longer be made. If a run was marked started, the time still
                // left, (previous steps - 1) * Duration + Estimaged, is removed from
                // ProcessesManager. Example: 3 steps, Duration 120, Estimaged 40 gives 280. Then
                // the manufacture is reset.
                if (Manufacture.Recipe != null)
                {
                    if (_isStart)
                    {
                        _isStart = false;
                        var commonTimeStation=((_calculateSteps - 1) * Manufacture.Duration)+Manufacture.Estimaged;
                        Debug.Log("остаток="+commonTimeStation);
                        _processesManager.RemoveProcessByTime(commonTimeStation);
                    }
                    Manufacture.Reset();
                }
            }
            else if (!_isStart)
            {
                // First Refresh in which the recipe can be made: the run is marked started and a
                // "<Name>.Start.<first result uid>" statistic is counted once.
                _isStart = true;
                 var key = Name+ ".Start."+Manufacture.Recipe.Result[0].Thing.Uid;
                _statisticsAdd.Fire(key,1);
            }

            Execute(delta);
            _calculateSteps = Manufacture.CalculateSteps();
            // Storing the timestamp last makes the next call's delta cover only the time since
            // this one.
            _timestamp.Value = timestamp;
        }
        /// <summary>
        /// The index is saved even when it is out of range, such as the -1 written for bonfires,
        /// but Manufacture.Recipe is only changed for a valid index.
        /// </summary>
        public void SetRecipe(int index)
        {
            if (_currentReciept != null)
            {
                _currentReciept.Value = index;
            }
            if (index >= Recipes.Length || index < 0)
                return;
            Manufacture.Recipe = Recipes[index];
        }

        private void Execute(int delta)
        {
            if (!Manufacture.RecipeIsActual() || Manufacture == null) return;
            if (Heat != null)
            {
                var count = Manufacture.Execute(Mathf.Min(Heat.Amount, delta));
                Heat.Consume(count);
            }
            else
            {
                Manufacture.Execute(delta);
            }
        }

        /// <summary>
        /// Shifts every entry whose key contains "Timestamp" forward by the same amount, which
        /// pushes their start times later.
        /// </summary>
        public void AddTime(long time)
        {
            var listEntries = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
            for (var i = 0; i < listEntries.Length; i++)
            {
                listEntries[i].Value += time;
            }
        }

        /// <summary>
        /// indexCell indexes only the entries whose key contains "Timestamp", in their order in
        /// Data; -1 is returned when there are none.
        /// </summary>
        public long GetTime(int indexCell)
        {
            var time = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
            if (time == null || time.Length <= 0) return -1;
            return time[indexCell].Value;
        }

        public int GetAmountCells()
        {
            return Data.Where(le => le.Key.Contains("Duration")).ToArray().Length;
        }


        /// <summary>
        /// Duration minus elapsed ticks, divided by 10,000,000 ticks per second. Example: Duration
        /// 1800000000 started 600000000 ticks ago gives (1800000000 - 600000000) / 10000000 = 120.
        /// The result can go negative once the duration has passed.
        /// </summary>
        public long GetRemainingTimeInSeconds(int indexCell)
        {
            var entryTimeStartCraft = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
            var entryFullTime = Data.Where(le => le.Key.Contains("Duration")).ToArray();
            if (entryTimeStartCraft != null && entryTimeStartCraft.Length > 0 && entryFullTime != null && entryFullTime.Length > 0)
            {
                return (entryFullTime[indexCell].Value - (DateTime.Now.Ticks - entryTimeStartCraft[indexCell].Value)) / 10000000;
            }
            return -1;
        }

        /// <summary>
        /// Returns the uid of the thing in the given output cell. It returns an empty string for a
        /// station with no output storage or an empty cell, and also when the lookup throws, after
        /// logging the exception.
        /// </summary>
        public string GetItemInOutput(int index)
        {
            if (StorageOutput == null)
                return string.Empty;
            try
            {
                if (StorageOutput.Cells[index] != null && StorageOutput.Cells[index].Thing != null)
                    return StorageOutput.Cells[index].Thing.Uid.Uid;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return string.Empty;
        }
    }
}
