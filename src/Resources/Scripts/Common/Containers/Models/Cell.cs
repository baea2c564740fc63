/*
 * One slot of a container, holding an item with its quantity, durability, selection and
 * availability. Put adds up to the stack size and returns the overflow, and Remove takes at most
 * what is held. Remove, and wear through UseItem, empty the cell with Reset once nothing is left.
 * Only the item and the quantity are serialized; durability, the stack size override and
 * availability are not.
 */
using System;
using Things.Models;
using UnityEngine;

namespace Containers.Models
{
    [Serializable]
    public class Cell
    {
        [SerializeField] private Item _thing;
        [SerializeField] private int _quantity;
        /// <summary>
        /// Zero means no override, so StackSize falls back to the item's own size.
        /// </summary>
        private int _stackSize;
        private bool _available = true;

        public Action OnUpdateDurability;

        public Item Thing { get => _thing; private set => _thing = value; }
        public int Quantity { get => _quantity; private set => _quantity = value; }
        public int Durability { get; private set; }
        public bool Selected { get; set; }

        public int StackSize
        {
            // An empty cell has size 0, and an item with a stack size of 0 or less still gets 1.
            get { return _stackSize > 0 ? _stackSize : Thing == null ? 0 : Math.Max(1, Thing.StackSize); }
        }

        public bool IsAvailable
        {
            get { return _available; }
        }

        public float DurabilityPercent
        {
            // Items without durability read as full, 1. For example, durability 30 of 120 gives
            // 0.25.
            get { return Thing == null || Thing.Durability <= 0 ? 1f : (float)Durability / Thing.Durability; }
        }

        // Adds up to the stack size; returns what did not fit.
        public int Put(Item item, int quantity)
        {
            // A cell holding another thing refuses the whole quantity.
            if (item == null || quantity <= 0 || (Thing != null && Thing.Uid != item.Uid))
            {
                return quantity;
            }

            if (Thing == null)
            {
                // Starting an empty cell through Set gives the new thing its full durability.
                Set(item, 0);
            }

            // For example, stack 10 holding 7 and putting 5 adds 3 and returns 2. The Max keeps a
            // cell already past its stack size from losing quantity.
            var added = Math.Max(0, Math.Min(quantity, StackSize - Quantity));
            Quantity += added;
            return quantity - added;
        }

        // A durability of 0 gives a thing that wears its full durability.
        public void Set(Item item, int quantity, int durability = 0)
        {
            Thing = item;
            Quantity = quantity;
            Durability = durability > 0 || item == null ? durability : item.Durability;
        }

        /// <summary>
        /// Unlike Put, Add checks neither the stack size nor the item.
        /// </summary>
        public void Add(int quantity)
        {
            Quantity += quantity;
        }

        public void SafeAdd(int quantity)
        {
            // On an empty cell Thing is null, so nothing is added.
            Put(Thing, quantity);
        }

        public bool IsEmpty()
        {
            return Thing == null;
        }

        public void SetAvailable(bool available)
        {
            _available = available;
        }

        public int Remove(int quantity)
        {
            // For example, removing 5 from a cell of 3 takes 3, returns 3 and empties the cell.
            var removed = Math.Min(quantity, Quantity);
            Quantity -= removed;
            if (Quantity <= 0)
            {
                Reset();
            }

            return removed;
        }

        public void SetStackSize(int size)
        {
            _stackSize = size;
        }

        public void UseItem(int wear)
        {
            // Durability at 0 or below empties the cell, and OnUpdateDurability still runs
            // afterwards.
            Durability -= wear;
            if (Durability <= 0)
            {
                Reset();
            }

            OnUpdateDurability?.Invoke();
        }

        /// <summary>
        /// The stack size override and availability are left as they were.
        /// </summary>
        public void Reset()
        {
            Thing = null;
            Quantity = 0;
            Durability = 0;
            Selected = false;
        }
    }
}
