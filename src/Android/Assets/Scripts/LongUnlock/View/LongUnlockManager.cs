/*
 * Runs the long-unlock panel, in which the player fills a lock's storage with required items to
 * earn dublons. The static LockUid chooses the lock and must be set before Attach and Listen read
 * the matching LongUnlockData entry. Attach builds a storage with one slot per required item and
 * registers it with the SelectionManager. From then on, every selection change calls Refresh,
 * which restocks the slots, redraws the view and makes the button blink once all slots are full.
 * Filter limits which cells accept the selected item. OnClick pays the reward, empties the
 * storage, goes back and opens the done popup.
 */
using System.Collections.Generic;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Interfaces;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DropContainers01;
using Things.Models;
using UnityEngine;
using Survival;
using Survival.Controllers;
using Dublons.Signals;

namespace InteractionObjects.LongUnlock
{
    public class LongUnlockManager : IBackpack, IPanel
    {
        /// <summary>
        /// Holds the open signal for the done popup, obtained from the WindowsController at
        /// construction.
        /// </summary>
        public class Transitions
        {
            public OpenSignal<LongUnlockDonePopupManager, LongUnlockDonePopupManager.LongUnlockDoneData> LongUnlockPopup;

            public Transitions(WindowsController window)
            {
                LongUnlockPopup = window.Window<LongUnlockDonePopupManager,LongUnlockDonePopupManager.LongUnlockDoneData>();
            }
        }

        private readonly LongUnlockData _data;
        private readonly UILongUnlockPanel _view;
        private readonly DropContainerManager _dropContainerManager;
        private readonly ILocalizationInternal _localization;
        private readonly Items _items;
        private readonly ContainersFactory _containersFactory;
        private readonly SelectionManager _selection;
        private readonly Transitions _transitions;
        private readonly DublonSignals _dublonSignals;
        private readonly OnBack _back;
        
        /// <summary>
        /// Static, so it is shared by every instance; it selects the data entry that Attach and
        /// Listen use.
        /// </summary>
        public static string LockUid;
        private LongUnlockData.LongUnlock _uniqueContainerData;
        private IStorage _storage;


        public LongUnlockManager(LongUnlockData data, UILongUnlockPanel view, DropContainerManager dropContainerManager,
            ILocalizationInternal localization, Items items, ContainersFactory containersFactory, DublonSignals dublonSignals,
            OnBack back, SelectionManager selection, Transitions transitions)
        {
            _data = data;
            _view = view;
            _dropContainerManager = dropContainerManager;
            _localization = localization;
            _items = items;
            _containersFactory = containersFactory;
            _selection = selection;
            _transitions = transitions;
            _dublonSignals = dublonSignals;
            _back = back;
        }

        /// <summary>
        /// Fixed panel identifier, independent of which lock is shown.
        /// </summary>
        public string Uid => "LongUnlock";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // LockUid must match an entry: otherwise Get returns null and CreateStorage
            // dereferences it.
            _uniqueContainerData = _data.Get(LockUid);
            _storage = CreateStorage(_uniqueContainerData);
            _view.Set(_storage);
            _selection.Register(_storage);
            Refresh();
        }

        private void Refresh()
        {
            _view.Refresh();
            RefreshStorage();
            // Example: slots at 5/5 and 2/3 leave blink false; once the second slot reaches 3/3,
            // every slot passes IsDone and the button blinks.
            var blink = true;
            foreach (var cell in _storage.Cells)
            {
                if (!UICellForLock.IsDone(cell))
                {
                    blink = false;
                    break;
                }
            }
            _view.SetButton(blink);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.Listen(Refresh);
            _selection.Filter(Filter);
            _uniqueContainerData = _data.Get(LockUid);
            var keys = _uniqueContainerData.Keys; 
            // Header and button texts are upper-cased after localization; the description keeps
            // its case.
            var localizeKeys = new LongUnlockData.TextKeys
            {
                Header = _localization.Get(keys.Header).ToUpper(),
                Description = _localization.Get(keys.Description),
                Button = _localization.Get(keys.Button).ToUpper()
            };
            _view.Listen(OnClick, localizeKeys, OnInventoryClick, OnInventoryDrag, _uniqueContainerData.Picture);
            // The panel starts with nothing selected.
            _selection.Deselect();
        }

        /// <summary>
        /// container is the one being checked at slot index; the selected container's Uid is
        /// compared with it, and the string "null" stands in when nothing is selected.
        /// </summary>
        private bool Filter(Cell cell, int index, CellContainer container)
        {
            var thisContainerUid = container.Storage.Uid;
            var containerUid = _selection != null && _selection.SelectedContainer != null
                ? _selection.SelectedContainer.Storage.Uid
                : "null";
            // A null or empty cell is always rejected.
            if (cell == null || cell.Quantity == 0) return false;
            var backpackCheck = thisContainerUid == "Backpack" && (container.Storage.Cells[index].Thing == null || container.Storage.Cells[index].Thing.Is(cell.Thing.Uid));
            var notPopupContainer = containerUid != _storage.Uid;
            var notOpenedContainer = containerUid != thisContainerUid;
            var objectInPopupCheck =  thisContainerUid == _storage.Uid && container.Storage.Cells[index].Thing == cell.Thing;
            // Because && binds tighter than ||, this is backpackCheck || ((notPopupContainer ||
            // notOpenedContainer) && objectInPopupCheck). A Backpack slot passes when it is empty
            // or holds the same thing. A slot of the lock storage passes only when it already
            // holds this exact thing and the selected container is not the lock storage.
            return backpackCheck ||
                    (notPopupContainer || notOpenedContainer) && objectInPopupCheck;
        }

        /// <summary>
        /// Re-applies the requirement list on every refresh, so emptied slots get their thing back
        /// and stack sizes stay at the required counts.
        /// </summary>
        private void RefreshStorage()
        {
            var items = _uniqueContainerData.Items;
            _storage = InitializeStorage(ref _storage, items);
        }

        private IStorage CreateStorage(LongUnlockData.LongUnlock data)
        {
            var items = data.Items;
            var length = items.Count;
            var storage = _containersFactory.Container(data.Uid, length);
            storage = InitializeStorage(ref storage, items);
            return storage;
        }

        /// <summary>
        /// Example: items [{wood, 5}, {stone, 3}] on a fresh two-slot storage give slots showing
        /// 0/5 wood and 0/3 stone. Slots that already hold a thing keep it and only have their
        /// stack size reset. The storage needs at least items.Count slots, which CreateStorage
        /// guarantees by sizing it from the same list.
        /// </summary>
        private IStorage InitializeStorage(ref IStorage storage, List<LongUnlockData.Item> items)
        {
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var cell = storage.Cells[i];
                if (cell.Thing == null)
                {
                    var itemUid = item.Uid;
                    var thingItem = _items.Get(itemUid);
                    cell.Set(thingItem, 0, 0);
                }

                cell.SetStackSize(item.Count);
            }

            return storage;
        }

        private void OnClick()
        {
            // Pays the lock's Dublons through DublonAdd before the storage is emptied.
            _dublonSignals.DublonAdd.Fire(_uniqueContainerData.Dublons,"LongUnlock");
            _storage.Clear(true);
            _back.Fire();
            // Popup texts come from keys built as "LongUnlock.Header." or
            // "LongUnlock.Description." plus the lock Uid, not from the entry's TextKeys; for
            // example, Uid "door" gives "LongUnlock.Header.door".
            _transitions.LongUnlockPopup.Fire(new LongUnlockDonePopupManager.LongUnlockDoneData(_localization.Get("LongUnlock.Header."+_uniqueContainerData.Uid),_localization.Get("LongUnlock.Description."+_uniqueContainerData.Uid),_uniqueContainerData.Dublons));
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
        /// Mirrors Listen: removes the refresh and filter callbacks, clears the selection and
        /// detaches the view handlers.
        /// </summary>
        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unfilter(Filter);
            _selection.Deselect();
            _view.Unlisten();
        }
    }
}
