/*
 * Runs the extendable chest panel. Listen binds it to the current station's input storage,
 * registers that storage with the selection manager, and wires clicks, drags, buy and transfer
 * buttons. Put and Get move items between the chest and the backpack held by the drag inventory
 * manager, topping up matching partial stacks before they use empty cells. Buying more space uses
 * the settings' next size and cost, is paid with dublons or a video, and ends in a
 * ContainersFactory resize. Refresh redraws the view and sets the transfer buttons by which side
 * holds items; Unlisten undoes Listen using the same storage.
 */
using System;
using DefaultNamespace;
using Survival.Controllers;
using Survival.Drag;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Dublons.Signals;
using Survival.Widgets;
using Survival.Views.UIPanels;
using UnityEngine;
using Transform = UnityEngine.Transform;

namespace Survival.Windows.Panels
{
    public class ChestManagerExtendable : IBackpack, Acme.Gui.Interfaces.IPanel
    {
        /// <summary>
        /// Bundles the window-open signals this panel fires, each obtained from the windows
        /// controller for its manager and data type, plus the back signal used to close popups.
        /// </summary>
        public class Transitions
        {
            public readonly Acme.Gui.Signals.OpenSignal<ExtendStoragePopupManager, ExtendStoragePopupManager.Data> NotEnoughSpace;
            public readonly Acme.Gui.Signals.OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;
            public readonly Acme.Gui.Signals.OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpace2;
            public readonly Acme.Gui.Signals.OpenSignal<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data> VideoOrDublons;
            public readonly Acme.Gui.Signals.OnBack Back;

            public Transitions(Acme.Gui.Controllers.WindowsController window, Acme.Gui.Signals.OnBack back)
            {
                NotEnoughSpace = window.Window<ExtendStoragePopupManager, ExtendStoragePopupManager.Data>();
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
                NotEnoughSpace2 = window.Window<NotEnoughSpacePopupManager, Action[]>();
                VideoOrDublons = window.Window<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data>();
                Back = back;
            }
        }
        
        private readonly UIChestPanelExtendable _view;
        private readonly SelectionManager _selection;
        private readonly DragInventoryManagerExtendable _inventoryManager;
        private readonly UIDragItem _dragItem;
        private readonly StationManager _stationManager;
        private readonly ExtendableBackpackSettings _settings;
        private readonly Transitions _transitions;
        private readonly DublonSignals _dublonSignals;
        private readonly ContainersFactory _containersFactory;
        private readonly AdvertiseShow _advertiseShow;
        
        /// <summary>
        /// Captured in Listen; RefreshNext, Next and Unlisten use this reference, while Refresh and
        /// the transfers read the current station again.
        /// </summary>
        private IStorage _storage;
        private int _nextSize;
        private int _nextCost;

        public ChestManagerExtendable(UIChestPanelExtendable view,
            UIDragItem dragItem,
            StationManager stationManager,
            ExtendableBackpackSettings settings,
            Transitions transitions,
            DublonSignals dublonSignals,
            ContainersFactory containersFactory,
            AdvertiseShow advertiseShow,
            SelectionManager selection, 
            DragInventoryManagerExtendable inventoryManager
        )
        {
            _view = view;
            _selection = selection;
            _inventoryManager = inventoryManager;
            _dragItem = dragItem;
            _stationManager = stationManager;
            _settings = settings;
            _transitions = transitions;
            _dublonSignals = dublonSignals;
            _containersFactory = containersFactory;
            _advertiseShow = advertiseShow;
        }

        public string Uid => "ChestExtendable";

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
            // The storage must be captured before anything below, since the view, the selection
            // registration and RefreshNext all use it.
            _storage = _stationManager.Current.StorageInput;
            _view.SetInventory(_storage);
            
            _selection.Register(_storage);
            _selection.Listen(Refresh);

            _view.Listen(OnInventoryClick, OnInventoryDrag, OnBuy, OnBuyVideo, _dragItem,OnPut, OnGet);
            RefreshNext();
            Refresh();
            _selection.Refresh();
        }

        private void OnGet()
        {
            if (! TransferBetweenStorages(_stationManager.Current.StorageInput, _inventoryManager.Inventory))
            {
                // When items remain in the chest, a not-enough-space popup opens with OnGet itself
                // as its action, so that action repeats the whole transfer.
                _transitions.NotEnoughSpace2.Fire(new Action[] { OnGet });
            }
            
        }

        private void OnPut()
        {
            // Items that don't fit stay in the backpack; the result is not used here.
            TransferBetweenStorages(_inventoryManager.Inventory, _stationManager.Current.StorageInput);
        }

        /// <summary>
        /// Returns true only when no cell of from still holds a thing afterwards; an empty source
        /// returns true without changing anything. Both views are refreshed before that check.
        /// </summary>
        private bool TransferBetweenStorages(IStorage from, IStorage to)
        {
            var cellsBackpack = to.Cells;
            var cellsInput = from.Cells;
            
            for (int i = 0; i < cellsInput.Length; i++)
            {
                // First pass: tops up destination stacks holding the same thing id that are below
                // stack size, before any empty cell is touched.
                if (cellsInput[i] != null && cellsInput[i].Thing != null)
                {
                    for (int j = 0; j < cellsBackpack.Length; j++)
                    {
                        if (cellsBackpack[j] != null && cellsBackpack[j].Thing != null)
                        {
                            if (cellsBackpack[j].Thing.Uid.Uid == cellsInput[i].Thing.Uid.Uid &&
                                cellsBackpack[j].Quantity < cellsBackpack[j].Thing.StackSize)
                            {
                                // Example with stack size 20: a target holding 15 and a source of
                                // 4 gives 19, so all 4 move, the source resets and the search
                                // stops; a source of 8 would give 23.
                                if (cellsInput[i].Quantity + cellsBackpack[j].Quantity <=
                                    cellsBackpack[j].Thing.StackSize)
                                {
                                    cellsBackpack[j].Add(cellsInput[i].Quantity);
                                    cellsInput[i].Reset();
                                    break;
                                }
                                else
                                {
                                    // Only the remaining room is moved, here 20 - 15 = 5, leaving
                                    // 3 in the source, and the scan goes on to later matching
                                    // stacks.
                                    var needAdd = cellsBackpack[j].Thing.StackSize - cellsBackpack[j].Quantity;
                                    cellsBackpack[j].Add(needAdd);
                                    cellsInput[i].Remove(needAdd);
                                }
                            }
                        }
                    }
                }
            }
            // Second pass: source cells that still hold a thing are written into destination cells
            // with no thing, copying thing, quantity and durability, and then the source cell is
            // reset.
            for (int i = 0; i < cellsInput.Length; i++)
            {
                if (cellsInput[i] != null &&
                    cellsInput[i].Thing != null)
                {
                    for (int j = 0; j < cellsBackpack.Length; j++)
                    {
                        if (cellsBackpack[j] == null || cellsBackpack[j].Thing == null)
                        {
                            cellsBackpack[j].Set(cellsInput[i].Thing, cellsInput[i].Quantity, cellsInput[i].Durability);
                            cellsInput[i].Reset();
                        }
                    }
                }
            }

            Refresh();
            _inventoryManager.Refresh();
            // Any source cell that still holds a thing means the destination ran out of room.
            for (int i = 0; i < cellsInput.Length; i++)
            {
                if (cellsInput[i] != null && cellsInput[i].Thing != null)
                {
                    return false;
                }
            }

            return true;
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unregister(_storage);
            _view.Unlisten();
        }

        private void OnInventoryClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnInventoryDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        /// <summary>
        /// The signal receives OnEnoughDublons, which takes an action and opens the extend-storage
        /// popup for this chest with it, and Next, the resize step.
        /// </summary>
        private void OnBuy()
        {
            _dublonSignals.DublonDelayedSubtract.Fire(_nextCost,
                OnEnoughDublons,
                Next,
                "chest_extension");
        }
        
        private void OnBuyVideo()
        {
            // The cost from settings may be negative, which RefreshNext shows as a separate button
            // state, so Abs gives the price shown and charged, e.g. -50 becomes 50.
            VideoOrDublonsPopupManager.Data data = new VideoOrDublonsPopupManager.Data()
            {
                OnDublons = () =>
                {
                    _dublonSignals.DublonSubtract.Fire(Mathf.Abs(_nextCost),
                        ()=>
                        {
                            // On a successful charge the chest grows and the popup closes; on
                            // failure the popup only closes.
                            NextWithRefresh();
                            _transitions.Back.Fire();
                        },
                        ()=>
                        {
                            _transitions.Back.Fire();
                        },"chest_extension");
                },
                OnVideo = () =>
                {
                    OnYes();
                    _transitions.Back.Fire();
                },
                DublonsCost = Mathf.Abs(_nextCost),
                Uid = "NotEnoughSpace"
            };
            
            _transitions.VideoOrDublons.Fire(data);
        }

        private void OnYes()
        {
            // WatchVideo is passed to the video call as its callback and always reports Success,
            // so completion leads to NextWithRefresh.
            CytarenSdk.PlayVideo(WatchVideo);
        }
        
        private void WatchVideo() {
            OnVideoSucces(Advertising.Enums.Result.Success);
        }
        
        private void OnVideoSucces(Advertising.Enums.Result result)
        {
            if (result == Advertising.Enums.Result.Success)
            {
                NextWithRefresh();
            }
        }

        private void OnEnoughDublons(Action onNext)
        {
            var data = new ExtendStoragePopupManager.Data
            {
                Actions = new Action[]{onNext},
                Storage = _storage,
                Type = "Chest"
            };
            _transitions.NotEnoughSpace.Fire(data);
        }

        /// <summary>
        /// Resizes the storage by its uid to the cached next size and rebinds the view; it does not
        /// recompute the next cost or the button states, which NextWithRefresh adds.
        /// </summary>
        private void Next()
        {
            _containersFactory.ResizeStorage(_storage.Uid, _nextSize);
            _view.SetInventory(_storage);
        }

        private void NextWithRefresh()
        {
            Next();
            RefreshNext();
            Refresh();
        }

        private void Refresh()
        {
            _view.Refresh();
            // The first flag is whether the chest (station input) holds something; the second is
            // whether the backpack does.
            _view.RefreshButtons(!IsStorageEmpty(_stationManager.Current.StorageInput), 
                !IsStorageEmpty(_inventoryManager.Inventory));
        }

        /// <summary>
        /// True when every cell is null or has no thing, including for a storage with zero cells.
        /// </summary>
        private bool IsStorageEmpty(IStorage storage)
        {
            for (int i = 0; i < storage.Cells.Length; i++)
            {
                if (storage.Cells[i] != null && storage.Cells[i].Thing != null)
                {
                    return false;
                }
            }

            return true;
        }

        private void RefreshNext()
        {
            // At or above the chest's maximum size there is no next step, so both buy buttons are
            // hidden and the cached size and cost keep their old values.
            if (_storage.Cells.Length >= _settings.MaxSize("Chest"))
            {
                _view.SetButtonVisible(false, false, 180);
                return;
            }
            
            _settings.Next("Chest", _storage.Cells.Length, out _nextSize,out _nextCost );
            // A negative cost makes the second button visible instead of the first.
            if (_nextCost < 0)
            {
                _view.SetButtonVisible(false, true, 180);
            }
            else
            {
                _view.SetButtonVisible(true, false, 180);
            }
            _view.Refresh(_nextCost, _storage);
        }
    }
}
