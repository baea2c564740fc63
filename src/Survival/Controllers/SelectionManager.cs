/*
 * Tracks selection and moves of things between registered cell storages, each wrapped in a
 * CellContainer. Selecting first clears every container, and Selected reads the first container
 * that reports one. Clicks and drags go through Move, which checks the registered filters, then
 * stacks, places or swaps, clears the selection and fires the changed storages. Listeners added
 * with Listen are called by Refresh after each user action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Windows;
using Things.Models;

namespace Survival.Controllers
{
    public class SelectionManager
    {
        private readonly Items _items;
        private readonly Consumator _consumator;
        private readonly List<CellContainer> _containers = new List<CellContainer>();
        /// <summary>
        /// Move proceeds only if every one of these returns true for the selected cell, the target
        /// index and the target container.
        /// </summary>
        private readonly List<Func<Cell, int, CellContainer, bool>> _filters = new List<Func<Cell, int, CellContainer, bool>>();
        /// <summary>
        /// Every one must return true for the target cell, the target index and the source
        /// container; the container passed here is the source, not the target.
        /// </summary>
        private readonly List<Func<Cell, int, CellContainer, bool>> _putFilters = new List<Func<Cell, int, CellContainer, bool>>();
        private readonly List<Action> _listeners = new List<Action>();

        public SelectionManager(Items items, Consumator consumator)
        {
            _items = items;
            _consumator = consumator;
        }

        /// <summary>
        /// The first container whose storage reports a selection, or null when nothing is selected.
        /// </summary>
        public CellContainer SelectedContainer
        {
            get { return _containers.FirstOrDefault(c => c.Storage.Selected != null); }
        }

        public Cell Selected
        {
            get { return SelectedContainer?.Storage.Selected; }
        }

        /// <summary>
        /// Nulls and already registered storages are skipped. Where evaluates lazily, so a storage
        /// repeated in one call is also added only once.
        /// </summary>
        public void Register(params IStorage[] storages)
        {
            foreach (var storage in storages.Where(s => s != null && Get(s) == null))
                _containers.Add(new CellContainer(storage, _items));
        }

        /// <summary>
        /// Deselects before removal so a removed container cannot keep the selection. Unknown
        /// storages are ignored.
        /// </summary>
        public void Unregister(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                var container = Get(storage);
                if (container == null)
                    continue;
                container.Deselect();
                _containers.Remove(container);
            }
        }

        /// <summary>
        /// Duplicates are allowed and are each called. Unlisten removes one registration at a time.
        /// </summary>
        public void Listen(Action onRefresh)
        {
            _listeners.Add(onRefresh);
        }

        public void Unlisten(Action onRefresh)
        {
            _listeners.Remove(onRefresh);
        }

        public void Filter(Func<Cell, int, CellContainer, bool> filter)
        {
            _filters.Add(filter);
        }

        public void Unfilter(Func<Cell, int, CellContainer, bool> filter)
        {
            _filters.Remove(filter);
        }

        public void PutFilter(Func<Cell, int, CellContainer, bool> filter)
        {
            _putFilters.Add(filter);
        }

        public void PutUnfilter(Func<Cell, int, CellContainer, bool> filter)
        {
            _putFilters.Remove(filter);
        }

        public void Refresh()
        {
            // Iterates a copy, so a listener may call Listen or Unlisten during the refresh.
            foreach (var listener in _listeners.ToArray())
                listener();
        }

        // A tap on a thing selects it (it stays selected to be dragged); a tap on an empty cell moves the selected thing there.
        public void OnClick(int index, IStorage storage)
        {
            var target = Get(storage);
            // Unregistered storages and out-of-range indexes are ignored, and no refresh happens
            // then.
            if (target == null || index < 0 || index >= target.Cells.Length)
                return;
            var cell = target.Cells[index];
            if (cell.Thing == null)
            {
                // Clicking an empty cell with nothing selected only refreshes.
                if (Selected != null)
                    Move(target, index);
            }
            else if (cell != Selected)
            {
                // Reached only for a thing other than the current selection, so clicking the
                // selected cell again keeps it selected.
                Clear();
                target.Select(index);
            }
            Refresh();
        }

        // Drops the selected thing on a cell: onto an empty cell or its own kind it stacks, onto another thing it swaps.
        public bool OnDrag(int index, IStorage storage)
        {
            var target = Get(storage);
            // Short-circuits, so Move runs only for a registered storage and a valid index. The
            // refresh happens either way.
            var moved = target != null && index >= 0 && index < target.Cells.Length && Move(target, index);
            Refresh();
            return moved;
        }

        public void Deselect()
        {
            Clear();
            Refresh();
        }

        public bool IsSelectedDesctructable()
        {
            var selected = Selected;
            return selected != null && selected.Thing != null && selected.Thing.IsDesctructable;
        }

        public void OnRemove()
        {
            // Acts on whichever container holds the selection. With none, it returns before any
            // refresh.
            var container = SelectedContainer;
            if (container == null)
                return;
            container.Storage.Selected.Reset();
            container.Storage.Fire();
            Refresh();
        }

        public void OnConsume()
        {
            var container = SelectedContainer;
            if (container == null)
                return;
            // The storage is fired afterwards whether or not consuming changed anything.
            _consumator.Consume(container.Storage.Selected);
            container.Storage.Fire();
            Refresh();
        }

        private CellContainer Get(IStorage storage)
        {
            return _containers.FirstOrDefault(c => c.Storage == storage);
        }

        private void Clear()
        {
            foreach (var container in _containers)
                container.Deselect();
        }

        private bool Move(CellContainer target, int index)
        {
            var source = SelectedContainer;
            var selected = Selected;
            var cell = target.Cells[index];
            // Refuses when nothing is selected, the selected cell is empty, the drop target is the
            // selected cell itself, or any filter says no. Nothing changes and nothing is fired
            // then.
            if (selected == null || selected.Thing == null || cell == selected
                || !_filters.All(f => f(selected, index, target)) || !_putFilters.All(f => f(cell, index, source)))
                return false;

            // Same thing with room to spare: the source loses the quantity minus what Put leaves.
            // For example, 8 dropped onto a stack of 6 out of 10 moves 4 and leaves 4.
            if (cell.Thing != null && cell.Thing.Uid == selected.Thing.Uid && cell.Quantity < cell.StackSize)
                selected.Remove(selected.Quantity - cell.Put(selected.Thing, selected.Quantity));
            else if (cell.Thing == null)
            {
                // an empty cell takes at most its stack size; the rest stays
                cell.Set(selected.Thing, 0, selected.Durability);
                selected.Remove(selected.Quantity - cell.Put(selected.Thing, selected.Quantity));
            }
            else
            {
                // Otherwise the two cells swap thing, quantity and durability. This also covers
                // the same thing on a full stack.
                var thing = cell.Thing;
                int quantity = cell.Quantity, durability = cell.Durability;
                cell.Set(selected.Thing, selected.Quantity, selected.Durability);
                selected.Set(thing, quantity, durability);
            }

            // Clears the selection after every successful move. A move within one storage fires it
            // only once.
            Clear();
            source.Storage.Fire();
            if (target != source)
                target.Storage.Fire();
            return true;
        }
    }
}
