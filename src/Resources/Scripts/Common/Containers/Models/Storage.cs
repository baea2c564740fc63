/*
 * Holds a growable array of Cell objects and answers queries over it: the selected cell, the first
 * cell of a thing type, and clearing or counting cells with destructible, non-special things.
 * Growing keeps every existing cell object and appends new empty ones. Shrinking keeps the leading
 * cells and drops the tail. Callers register callbacks with Listen and trigger them with Fire;
 * nothing in this class calls Fire, so the code that changes cells decides when listeners hear
 * about it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Containers.Models
{
    [Serializable]
    public class Storage : IStorage
    {
        [Serializable]
        public class Settings
        {
            public string Uid;
            public int Size;
            public bool Resizable;
        }

        private readonly string _saveKey;
        private readonly List<Action> _listeners = new List<Action>();

        /// <summary>
        /// Every slot gets a fresh Cell, so Cells holds no null after construction; Size 0 gives an
        /// empty array, and a negative Size makes the allocation throw.
        /// </summary>
        public Storage(Storage.Settings settings)
        {
            Uid = settings.Uid;
            Resizable = settings.Resizable;
            _saveKey = "Container[" + settings.Uid + "].DataRaft";

            Cells = new Cell[settings.Size];
            for (int i = 0, n = settings.Size; i < n; i++)
            {
                Cells[i] = new Cell();
            }
        }

        public string Uid { get; private set; }
        public bool Resizable { get; private set; }
        public Cell[] Cells { get; private set; }

        /// <summary>
        /// Linear scan: the lowest-index cell flagged Selected wins, and null comes back when none
        /// is flagged.
        /// </summary>
        public Cell Selected
        {
            get
            {
                for (int i = 0, n = Cells.Length; i < n; i++)
                {
                    if (Cells[i].Selected)
                    {
                        return Cells[i];
                    }
                }

                return null;
            }
        }

        public int Length
        {
            get { return Cells.Length; }
        }


        /// <summary>
        /// Example: 3 cells resized to 5 keeps the same three objects at 0 to 2 and adds new Cells
        /// at 3 and 4; resized to 2, cells 0 and 1 survive and the third is dropped with its
        /// contents.
        /// </summary>
        public void Resize(int size)
        {
            if (size >= Cells.Length)
            {
                var targetStorage = new Cell[size];
                // Every index gets a new cell first, then CopyTo overwrites the leading slots with
                // the existing cells, so only the appended tail stays new.
                for (int i = 0; i < size; i++)
                {
                    targetStorage[i] = new Cell();
                }

                Cells.CopyTo(targetStorage, 0);
                Cells = targetStorage;
            }
            else
            {
                var targetStorage = new Cell[size];
                for (int i = 0; i < size; i++)
                {
                    targetStorage[i] = Cells[i];
                }

                Cells = targetStorage;
            }
        }

        public void ResizeOnDelta(int delta)
        {
            Resize(Cells.Length + delta);
        }

        public Cell Find(Things.Models.ThingType kind)
        {
            for (int i = 0, n = Cells.Length; i < n; i++)
            {
                if (Cells[i].Thing != null && Cells[i].Thing.Uid == kind)
                {
                    return Cells[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Without hardReset, only cells holding a destructible, non-special thing are reset; with
        /// hardReset every cell is reset, empty ones included.
        /// </summary>
        public void Clear(bool hardReset = false)
        {
            for (int i = 0, n = Cells.Length; i < n; i++)
            {
                if (hardReset || (Cells[i].Thing != null && ((Cells[i].Thing.IsDesctructable && !Cells[i].Thing.IsSpecial) || hardReset)))
                {
                    Cells[i].Reset();
                }
            }
        }

        /// <summary>
        /// Counts matching cells (destructible, non-special) in index order and resets every one
        /// past the first after. Example: after = 2 with matching cells at 1, 4, 6 and 7 resets 6
        /// and 7.
        /// </summary>
        public void ClearAfterCells(int after)
        {
            int currentIndex = 0;
            for (int i = 0; i < Cells.Length; i++)
            {
                if (Cells[i].Thing != null && Cells[i].Thing.IsDesctructable && !Cells[i].Thing.IsSpecial)
                {
                    currentIndex++;

                    if (currentIndex > after)
                    {
                        Cells[i].Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Sums Quantity over the first amountCells matching cells in index order. Example:
        /// quantities 5, 3, 9 with amountCells 2 gives 8; zero or less gives 0.
        /// </summary>
        public int GetItemsQuantityInFirstFilledCells(int amountCells)
        {
            int currentIndex = 0;
            int amount = 0;

            for (int i = 0; i < Cells.Length; i++)
            {
                if (Cells[i].Thing != null && Cells[i].Thing.IsDesctructable && !Cells[i].Thing.IsSpecial)
                {
                    if (currentIndex++ < amountCells)
                    {
                        amount += Cells[i].Quantity;
                    }
                }
            }

            return amount;
        }

        /// <summary>
        /// Duplicate registrations are ignored, so a callback runs at most once per Fire.
        /// </summary>
        public void Listen(Action callback)
        {
            if (!_listeners.Contains(callback))
            {
                _listeners.Add(callback);
            }
        }
        
        public void Unlisten(Action callback)
        {
            if (_listeners.Contains(callback))
            {
                _listeners.Remove(callback);
            }
        }

        /// <summary>
        /// A callback that calls Listen or Unlisten during this loop changes the list under the
        /// enumerator, which throws InvalidOperationException. That exception is logged and the
        /// remaining callbacks are skipped; other exception types reach the caller.
        /// </summary>
        public void Fire()
        {
            try
            {
                foreach (var callback in _listeners)
                {
                    callback();
                }
            }
            catch (InvalidOperationException e)
            {
                Debug.LogError("Error in Storage.Fire " + e.Message);
            }
        }
    }
}
