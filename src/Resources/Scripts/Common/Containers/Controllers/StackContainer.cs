/*
 * Treats a storage as one pool of stacks. It counts a thing across all cells, checks free space,
 * puts and removes quantities across cells, and manages selection. Put, Remove, Clear and ClearAll
 * fire the storage afterwards, so callbacks added with Listen hear about each change. Most reads
 * go through the Cells getter, so a super storage whose length changed is rebuilt before use.
 */
using System;
using System.Linq;
using Containers.Models;
using Things.Enums;
using Things.Models;

namespace Containers.Controllers
{
    public class StackContainer
    {
        private readonly Items _items;

        public StackContainer(IStorage storage, Items items)
        {
            Storage = storage;
            _items = items;
        }

        public IStorage Storage { get; private set; }

        // A super storage keeps the cells it had when made: it takes in its storages' cells again after one is resized.
        public Cell[] Cells
        {
            get
            {
                var super = Storage as SuperStorage;
                if (super != null && super.Cells.Length != super.Length)
                {
                    super.Resize(0);
                }

                return Storage.Cells;
            }
        }

        public int Count(ThingType type)
        {
            return Cells.Where(c => c.Thing != null && c.Thing.Uid == type).Sum(c => c.Quantity);
        }

        public bool Contains(ThingType type)
        {
            return Count(type) > 0;
        }

        public bool ContainsThingUse(ThingUse use)
        {
            return Cells.Any(c => c.Thing != null && c.Quantity > 0 && c.Thing.Use == use);
        }

        public bool IsEnoughSpace(ThingType type, int quantity)
        {
            var item = _items.Get(type);
            // Empty cells count as a full stack of the item (at least 1), and cells of the same
            // thing count their free room. For example, stack size 10 with one cell holding 7 and
            // one empty cell gives 13. An unknown type gives false.
            return item != null && Cells.Sum(c => c.Thing == null ? Math.Max(1, item.StackSize)
                : c.Thing.Uid == type ? c.StackSize - c.Quantity : 0) >= quantity;
        }

        // Fills the stacks of this thing first, then the empty cells; returns what did not fit.
        public int Put(ThingType type, int quantity)
        {
            var item = _items.Get(type);
            // Existing stacks are filled first and empty cells after; cells of other things refuse
            // in Cell.Put. For example, with stack 10, putting 15 fills a cell holding 7 to 10,
            // then puts 10 and 2 into two empty cells.
            foreach (var cell in Cells.Where(c => c.Thing != null).Concat(Cells.Where(c => c.Thing == null)))
            {
                quantity = cell.Put(item, quantity);
            }

            // The storage fires even when nothing fitted.
            Storage.Fire();
            return quantity;
        }

        // Refuses, changing nothing, when fewer are held than asked.
        public bool Remove(ThingType type, int quantity = 1)
        {
            if (Count(type) < quantity)
            {
                return false;
            }

            // Cells are drained in order until the requested amount is met, and an emptied cell is
            // reset. For example, removing 12 from cells of 10 and 5 leaves 3 in the second cell.
            foreach (var cell in Cells.Where(c => c.Thing != null && c.Thing.Uid == type))
            {
                quantity -= cell.Remove(quantity);
            }

            Storage.Fire();
            return true;
        }

        public void Select(ThingType type)
        {
            // Only the cell that Storage.Find returns stays selected.
            Deselect();
            var cell = Storage.Find(type);
            if (cell != null)
            {
                cell.Selected = true;
            }
        }

        public Cell Selected()
        {
            return Storage.Selected;
        }

        public void Deselect()
        {
            foreach (var cell in Cells)
            {
                cell.Selected = false;
            }
        }

        public void Listen(Action callback)
        {
            Storage.Listen(callback);
        }

        public void Unlisten(Action callback)
        {
            Storage.Unlisten(callback);
        }

        public void Clear()
        {
            Storage.Clear();
            Storage.Fire();
        }

        public void ClearAll()
        {
            Storage.Clear(true);
            Storage.Fire();
        }
    }
}
