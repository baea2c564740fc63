/*
 * Shows the prizes of one dropped container and lets the player claim them one at a time, once per
 * entry in the "MainBox" setting's Costs. Open must supply the container before Show, which builds
 * the prize list (or keeps it when the container has already been partly claimed) and subscribes
 * to the view. Each claim is paid according to the cost for the current step: 0 means a video, −1
 * means free, and any other value means 5 dublons. Claimed prizes are nulled in the container's
 * cells, so progress stays on the container. After the last claim, closing the window removes and
 * destroys the container.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising.Enums;
using Boxes;
using DropContainers01.Models;
using Containers.Models;
using Dublons.Signals;
using DefaultNamespace;
using Installers;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIView;
using Things.Models;
using Construct.Controllers;
using UnityEngine;
using Random = UnityEngine.Random;
using DropContainers01.Resource;

namespace Survival.Windows
{
    public class MainBoxOpenManager : AbstractWindowManager, IOpen<Container>
    {
        private readonly UIMainBoxOpenView _view;
        private readonly AdvertiseShow _advertise;
        private readonly Transitions _transitions;
        private readonly DublonSignals _dublonSignals;
        private readonly BoxSetting _setting;
        private readonly AddItemGroup _addItems;
        private readonly DestroyDropContainer _destroyDropContainer;
        private readonly RemoveDropContainer _removeDropContainer;
        private readonly StatisticsInc _statisticsInc;
        private readonly InventoryObserver _inventoryObserver;
        
        /// <summary>
        /// The number of prizes claimed so far; it indexes Costs to find the price of the next
        /// claim.
        /// </summary>
        private int _stepOpenPrize;
        private List<PrizeItem> _prizeItems;
        private Container _container;
        /// <summary>
        /// Guards the view subscription so that repeated Show calls do not bind the handlers more
        /// than once.
        /// </summary>
        private bool _isListen;
        #region Init
        public MainBoxOpenManager(UIMainBoxOpenView view, AdvertiseShow advertise, Transitions transitions, DublonSignals dublonSignals, BoxSettings settings, AddItemGroup addItems, DestroyDropContainer destroyDropContainer, RemoveDropContainer removeDropContainer, StatisticsInc statisticsInc, InventoryObserver inventoryObserver) : base(view)
        {
            _view = view;
            _advertise = advertise;
            _transitions = transitions;
            _dublonSignals = dublonSignals;
            _addItems = addItems;
            _destroyDropContainer = destroyDropContainer;
            _removeDropContainer = removeDropContainer;
            _statisticsInc = statisticsInc;
            _inventoryObserver = inventoryObserver;
            // Only the length of Costs and its 0 and −1 markers are read from this setting.
            _setting = settings.Get("MainBox");
        }
        public override void Show()
        {
            // CreateWindow must run before ListenWindow, because ShowButtons reads _stepOpenPrize,
            // which CreateWindow may reset.
            base.Show();
            CreateWindow();
            ListenWindow();
        }
        /// <summary>
        /// Subscription happens in ListenWindow, which Show calls.
        /// </summary>
        public override void Listen()
        {
        }
        private void ShowButtons()
        {
            if (_stepOpenPrize >= _setting.Costs.Length)
            {
                _view.ShowOpenButton(false);
            }
            else
            {
                // The coin option is enabled for any cost other than 0; the price passed is −1 for
                // a free step and 5 for every other cost.
                _view.SetCoinsButton(_setting.Costs[_stepOpenPrize] != 0,_setting.Costs[_stepOpenPrize] == -1 ? -1 : 5);
                _view.ShowOpenButton(true);
            }
        }
        private void CreateWindow()
        {
            // The list is rebuilt when none exists, or when every cell of the container is still
            // filled, which means nothing has been claimed from it.
            if (_prizeItems == null || IsNewContainer())
            {
                _stepOpenPrize = 0;
                _prizeItems = new List<PrizeItem>();
                _view.ClearPrizes();
                // Builds one prize per Costs entry from the cell with the same index, so the
                // container needs at least that many cells.
                for (int i = 0; i < _setting.Costs.Length; i++)
                {
                    _prizeItems.Add(CreateItem(i));
                }
                ShowButtons();
            }
        }

        /// <summary>
        /// Returns false as soon as any cell has been nulled by a claim, so a half-claimed
        /// container keeps its current list and step.
        /// </summary>
        private bool IsNewContainer()
        {
            var cells = _container.ItemsToDrop.Cells;
            foreach (var cell in cells)
            {
                if (cell == null)
                {
                    return false;
                }
            }
            return true;
        }

        private PrizeItem CreateItem(int index)
        {
            var item = _container.ItemsToDrop.Cells[index].Thing;
            var count = _container.ItemsToDrop.Cells[index].Quantity;
            _view.AddPrizeForShow(item, count);
            return new PrizeItem(item, count);
        }
        private void OnClose()
        {
            // Only after all claims does closing remove and destroy the container; otherwise the
            // container stays, with its claimed cells nulled.
            if (_stepOpenPrize >= _setting.Costs.Length)
            {
                _removeDropContainer.Fire();
                _destroyDropContainer.Fire();
            }
            
            _transitions.Back.Fire();
        }
        
        public void ListenWindow()
        {
            // Returns at once when the handlers are already bound.
            if (_isListen)
            {
                return;
            }

            _view.ListenWindow(OnClose, OnVideo);
            ShowButtons();
            _isListen = true;
        }

        public void UnlistenWindow()
        {
            if (!_isListen)
            {
                return;
            }

            _view.UnlistenWindow();
            _isListen = false;
        }
        #endregion
        private void OnVideo()
        {
            // Every claim needs free space for at least one item in the backpack; otherwise the
            // button does nothing.
            if (!_inventoryObserver.BackpackEnoughSpaceCountIs(1))
            {
                return;
            }
            // With Costs {0, −1, 10}, the first claim plays a video, the second is free, and the
            // third charges 5 dublons.
            if (_setting.Costs[_stepOpenPrize] == 0)
            {
                WatchVideo();
            }
            else if (_setting.Costs[_stepOpenPrize] == -1)
            {
                OnOpen(Result.Success);
            }
            else
            {
                // The prize is granted in the success callback; ShowButtons runs right away,
                // before that callback.
                _dublonSignals.DublonSubtract.Fire(5, ()=> OnOpen(Result.Success), null, "open_mainbox");
                ShowButtons();
            }
        }

        private void WatchVideo()
        {
            _advertise.ShowVideo("open_mainbox", OnOpen);
        }

        private void OnOpen(Result result)
        {
            if (result != Result.Success)
            {
                return;
            }
            ShowButtons();
            // The loot statistic is counted once per container, on its first claim.
            if (_stepOpenPrize == 0)
            {
                _statisticsInc.Fire("player.loot."+_container.Uid);
            }
            var indexPrize = GetIndexPrize();
            var itemForGive = _prizeItems[indexPrize];
            Cell prizeCell = new Cell();
            prizeCell.Put(itemForGive.Item, itemForGive.Count);
            Cell[] cell =
            {
                prizeCell
            };
            
            var data = new InventoryObserver.Data()
            {
                Cells = cell,
                OnSpaceEnough = ()=> OnSpaceEnough(itemForGive, indexPrize),
                Placement = "MainBox"
            };
            
            _addItems.Fire(data);
        }
        /// <summary>
        /// The step advances and the prize is removed only after the inventory accepts the item.
        /// </summary>
        private void OnSpaceEnough(PrizeItem itemForGive, int index)
        {
            _stepOpenPrize++;
            // PrizeItem does not override Equals, so this removes the exact instance that was
            // drawn.
            _prizeItems.Remove(itemForGive);
            // GetCellIndex runs after the list removal but before the cell is nulled, so the index
            // still maps to the same non-null cell.
            _container.ItemsToDrop.Cells[GetCellIndex(index)] = null;
            _view.RemovePrize(index);

            // Every claim except the last opens the prize window with the new step number.
            if (_stepOpenPrize < _setting.Costs.Length)
            {
                var data = new MainBoxPrizeOpenManager.PrizeForMainBox(
                    _stepOpenPrize,
                    itemForGive.Item, 
                    itemForGive.Count,
                    () => { _transitions.Back.Fire(); }
                    );
                  
                _transitions.OpenPrize.Fire(data);
            }
            else
            {
                _view.ShowOpenButton(false);
            }
            ShowButtons();
        }
        /// <summary>
        /// Maps a list index to the matching non-null cell. For example, with cells [A, null, C,
        /// D], index 1 skips A, skips the null cell without counting it, and returns 2 (C).
        /// </summary>
        private int GetCellIndex(int prizeIndex)
        {
            var cellIndex = 0;
            var remaining = prizeIndex;
            foreach (var cell in _container.ItemsToDrop.Cells)
            {
                if (cell != null && remaining-- == 0)
                {
                    return cellIndex;
                }
                cellIndex++;
            }
            // This index is returned unchanged when there are fewer non-null cells than needed.
            return prizeIndex;
        }
        private int GetIndexPrize()
        {
            var resultIndex = Random.Range(0, _prizeItems.Count);
            // Only the second claim can be forced to the last prize. Random.Range(0, 100) yields 0
            // to 99, so a ProbalityMainPrize of 30 gives it a 30 % chance.
            if (_stepOpenPrize == 1)
            {
                if (Random.Range(0, 100) < _container.ProbalityMainPrize)
                {
                    resultIndex = _prizeItems.Count-1;
                }
            }
            return resultIndex;
        }
        /// <summary>
        /// Stores the container for the next Show; the existing list is kept unless CreateWindow
        /// decides to rebuild it.
        /// </summary>
        public void Open(Container value)
        {
            _container = value;
        }

        public class Transitions
        {
            public readonly OnBack Back;
            public readonly OpenSignal<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox> OpenPrize;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
                OpenPrize = window.Window<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox>();
            }
        }
        
        /// <summary>
        /// Holds the item and count copied from a container cell when the window was built.
        /// </summary>
        private class PrizeItem
        {
            public Item Item;
            public int Count;

            public PrizeItem(Item item, int count)
            {
                Item = item;
                Count = count;
            }
        }
    }
}
