/*
 * Lets callers work with a storage's cells by index. It puts a thing into a chosen cell, checks
 * contents and fullness, and selects cells. Put fires the storage afterwards.
 */
using System.Linq;
using Containers.Models;
using Things.Models;

namespace Containers.Controllers
{
    public class CellContainer
    {
        private readonly Items _items;

        public CellContainer(IStorage storage, Items items)
        {
            Storage = storage;
            _items = items;
        }

        public IStorage Storage { get; private set; }

        public Cell[] Cells
        {
            get { return Storage.Cells; }
        }

        // Puts into the given cell; returns what did not fit.
        public int Put(int index, ThingType type, int quantity)
        {
            // The ThingType is turned into its Item through Items before the cell takes it.
            var rest = Storage.Cells[index].Put(_items.Get(type), quantity);
            Storage.Fire();
            return rest;
        }

        public bool Contains(ThingType type)
        {
            return Storage.Find(type) != null;
        }

        public bool Full()
        {
            // A storage with no cells counts as full.
            return Storage.Cells.All(c => c.Thing != null);
        }

        public void Select(int index)
        {
            // Out-of-range indices are ignored, and other cells stay selected.
            if (index >= 0 && index < Storage.Cells.Length)
            {
                Storage.Cells[index].Selected = true;
            }
        }

        public void Deselect()
        {
            foreach (var cell in Storage.Cells)
            {
                cell.Selected = false;
            }
        }
    }
}
