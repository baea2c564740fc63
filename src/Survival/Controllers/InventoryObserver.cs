/*
 * Routes item signals into the belt and backpack stack containers. Adds go to the belt, with an
 * add message for the amount that fit. Whatever doesn't fit waits in a shared buffer, and a
 * visible add also opens a not-enough-space popup whose retry empties the buffer into the belt
 * again. Group adds check that the whole group fits before putting anything, and purchases hand
 * their leftovers back to the caller. Initialize subscribes to the signals and Dispose
 * unsubscribes the same handlers, so the two must be paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using Zenject;

namespace Survival.Controllers
{
    public class InventoryObserver : IInitializable, IDisposable
    {
        /// <summary>
        /// A request for a group add: the cells to move, the target container id, a callback run
        /// once everything has been put, and one run after the cells were buffered instead.
        /// </summary>
        public class Data
        {
            public Cell[] Cells;
            public string ContainerId;
            public string Placement;
            public Action OnSpaceEnough;
            public Action BufferedAction;
        }

        /// <summary>
        /// Parallel lists of item uids and quantities. Put keeps them aligned index by index, and
        /// the readers rely on both lists having equal lengths.
        /// </summary>
        public class ItemsExchange
        {
            public List<string> Items = new List<string>();
            public List<int> Quantity = new List<int>();

            public void Put(string item, int quantity)
            {
                Items.Add(item);
                Quantity.Add(quantity);
            }
        }

        /// <summary>
        /// Both callers here pass the popup two actions: the retry first and the fallback second,
        /// which is null when there is none.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpace;

            public Transitions(WindowsController windows)
            {
                NotEnoughSpace = windows.Window<NotEnoughSpacePopupManager, Action[]>();
            }
        }

        private readonly StackContainer _backpack;
        private readonly StackContainer _belt;
        private readonly Transitions _transitions;
        private readonly AddItem _addItem;
        private readonly AddItemInsensibly _addItemInsensibly;
        private readonly RemoveItem _removeItem;
        private readonly AddItemGroup _addItemGroup;
        private readonly AddPurchasedItems _addPurchasedItems;
        private readonly AddBufferedItem _addBufferedItem;
        private readonly AddItemMessage _addItemMessage;
        /// <summary>
        /// Holds items that did not fit until OnAddBufferedItem retries them. It accumulates across
        /// signals.
        /// </summary>
        private readonly ItemsExchange _buffer = new ItemsExchange();

        public InventoryObserver([Inject(Id = "Backpack")] StackContainer backpack, [Inject(Id = "Belt")] StackContainer belt,
            Transitions transitions, AddItem addItem, AddItemInsensibly addItemInsensibly, RemoveItem removeItem,
            AddItemGroup addItemGroup, AddPurchasedItems addPurchasedItems, AddBufferedItem addBufferedItem,
            AddItemMessage addItemMessage)
        {
            _backpack = backpack;
            _belt = belt;
            _transitions = transitions;
            _addItem = addItem;
            _addItemInsensibly = addItemInsensibly;
            _removeItem = removeItem;
            _addItemGroup = addItemGroup;
            _addPurchasedItems = addPurchasedItems;
            _addBufferedItem = addBufferedItem;
            _addItemMessage = addItemMessage;
        }

        public void Initialize()
        {
            _addItem.Listen(OnAddItem);
            _addItemInsensibly.Listen(OnAddItemInsensibly);
            _removeItem.Listen(OnRemoveItem);
            _addItemGroup.Listen(OnAddItemGroup);
            _addPurchasedItems.Listen(OnAddPurchasedItems);
            _addBufferedItem.Listen(OnAddBufferedItem);
        }

        public void Dispose()
        {
            _addItem.Unlisten(OnAddItem);
            _addItemInsensibly.Unlisten(OnAddItemInsensibly);
            _removeItem.Unlisten(OnRemoveItem);
            _addItemGroup.Unlisten(OnAddItemGroup);
            _addPurchasedItems.Unlisten(OnAddPurchasedItems);
            _addBufferedItem.Unlisten(OnAddBufferedItem);
        }

        /// <summary>
        /// Counts only empty backpack cells, so room left in partly filled stacks does not count.
        /// With 3 empty cells, a count of 3 returns true and 4 returns false.
        /// </summary>
        public bool BackpackEnoughSpaceCountIs(int count)
        {
            return _backpack.Cells.Count(c => c.Thing == null) >= count;
        }

        /// <summary>
        /// A visible add. Leftovers are buffered, and the popup offers the buffer retry with no
        /// fallback.
        /// </summary>
        private void OnAddItem(string uid, int count)
        {
            var rest = Put(_belt, uid, count, true);
            if (rest > 0)
            {
                _buffer.Put(uid, rest);
                _transitions.NotEnoughSpace.Fire(new Action[] {OnAddBufferedItem, null});
            }
        }

        /// <summary>
        /// A silent add, with no add message and no popup. Leftovers wait in the buffer for a later
        /// retry.
        /// </summary>
        private void OnAddItemInsensibly(string uid, int count)
        {
            var rest = Put(_belt, uid, count, false);
            if (rest > 0)
            {
                _buffer.Put(uid, rest);
            }
        }

        /// <summary>
        /// Removal only touches the belt, never the backpack.
        /// </summary>
        private void OnRemoveItem(string uid, int count)
        {
            _belt.Remove(uid, count);
        }

        private void OnAddItemGroup(Data data)
        {
            // Any id other than "Belt" targets the backpack.
            var container = data.ContainerId == "Belt" ? _belt : _backpack;
            // Null cells, empty cells and zero-quantity cells are dropped before both the fit
            // check and the put.
            var cells = data.Cells.Where(c => c != null && c.Thing != null && c.Quantity > 0).ToArray();
            // All or nothing: nothing is put unless Fits approves the whole group.
            if (Fits(container.Cells, cells))
            {
                foreach (var cell in cells)
                {
                    Put(container, cell.Thing.Uid.Uid, cell.Quantity, true);
                }

                data.OnSpaceEnough?.Invoke();
                return;
            }

            // The popup's retry reruns this method with the same data, so it can reopen the popup.
            // Its fallback moves the filtered cells into the buffer and then runs BufferedAction.
            _transitions.NotEnoughSpace.Fire(new Action[]
            {
                () => OnAddItemGroup(data),
                () =>
                {
                    foreach (var cell in cells)
                    {
                        _buffer.Put(cell.Thing.Uid.Uid, cell.Quantity);
                    }

                    data.BufferedAction?.Invoke();
                }
            });
        }

        /// <summary>
        /// Each purchased item goes to the belt in order. Leftovers per item are collected into a
        /// fresh exchange handed to onRest, which is not called when everything fit.
        /// </summary>
        private void OnAddPurchasedItems(ItemsExchange exchange, Action<ItemsExchange> onRest)
        {
            var rest = new ItemsExchange();
            for (var i = 0; i < exchange.Items.Count; i++)
            {
                var left = Put(_belt, exchange.Items[i], exchange.Quantity[i], true);
                if (left > 0)
                {
                    rest.Put(exchange.Items[i], left);
                }
            }

            if (rest.Items.Count > 0)
            {
                onRest?.Invoke(rest);
            }
        }

        private void OnAddBufferedItem()
        {
            // The buffer is copied and emptied first, so leftovers from this pass are re-buffered
            // rather than read again in the same loop. For example, with 10 wood buffered and 6
            // fitting, 4 go back into the buffer.
            var items = _buffer.Items.ToArray();
            var quantities = _buffer.Quantity.ToArray();
            _buffer.Items.Clear();
            _buffer.Quantity.Clear();
            for (var i = 0; i < items.Length; i++)
            {
                var rest = Put(_belt, items[i], quantities[i], true);
                if (rest > 0)
                {
                    _buffer.Put(items[i], rest);
                }
            }
        }

        /// <summary>
        /// Returns what did not fit, and the add message reports only the amount that went in.
        /// Putting 10 with 3 left over announces 7, and a put where nothing fits announces nothing.
        /// </summary>
        private int Put(StackContainer container, string uid, int count, bool message)
        {
            var rest = container.Put(uid, count);
            if (message && count > rest)
            {
                _addItemMessage.Fire(new ThingType(uid), count - rest);
            }

            return rest;
        }

        // Whether all the cells' things fit together: the stacks of each thing first, then the empty cells.
        private static bool Fits(Cell[] storage, Cell[] cells)
        {
            // Room starts as the storage's empty cell count, and each group's overflow draws it
            // down.
            var empty = storage.Count(c => c.Thing == null);
            // The cells are grouped by thing uid, so several cells of one thing are summed before
            // the room check.
            foreach (var group in cells.GroupBy(c => c.Thing.Uid.Uid))
            {
                // Uses the stack size of the group's first thing, raised to at least 1 so the
                // ceiling division below never divides by zero.
                var stack = Math.Max(1, group.First().Thing.StackSize);
                // The group's total minus the free room in storage cells already holding that uid
                // (StackSize minus Quantity per cell). A result of zero or less means the existing
                // stacks absorb everything.
                var rest = group.Sum(c => c.Quantity) - storage
                    .Where(c => c.Thing != null && c.Thing.Uid.Uid == group.Key).Sum(c => c.StackSize - c.Quantity);
                if (rest > 0)
                {
                    // Ceiling division, since each new cell holds at most one stack. 25 left with
                    // a stack of 10 takes (25 + 9) / 10 = 3 empty cells.
                    empty -= (rest + stack - 1) / stack;
                }
            }

            // Fits while the groups together need no more empty cells than exist. With 4 empty
            // cells, needs of 3 and 1 still fit.
            return empty >= 0;
        }
    }
}
