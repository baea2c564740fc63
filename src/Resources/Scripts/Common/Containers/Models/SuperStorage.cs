/*
 * Combines several non-composite storages behind the same interface. Cells is a flattened array of
 * the members' own cell objects in the order they were added, so writes through it reach the
 * members. Queries take the first member with an answer, while Clear, Listen, Unlisten and Fire go
 * to each current member. The flat array is rebuilt only in Add and Resize, so a member that
 * changes size is out of step with Cells until Resize runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Containers.Models
{
    public class SuperStorage : IStorage
    {
        private readonly List<IStorage> _containers = new List<IStorage>();
        private readonly List<Action> _listeners = new List<Action>();

        public SuperStorage(string uid)
        {
            Uid = uid;
        }

        public string Uid { get; private set; }

        public Cell[] Cells { get; private set; }

        public Cell Selected
        {
            get
            {
                return _containers.Where(container => container.Selected != null)
                    .Select(container => container.Selected)
                    .FirstOrDefault();
            }
        }

        public int Length
        {
            get { return _containers.Sum(container => container.Length);}
        }

        public List<IStorage> Containers
        {
            get { return _containers; }
        }

        /// <summary>
        /// Rejects itself and any SuperStorage. The first member's own array is used directly. Each
        /// later Add copies every member's cells into a new array; for example, members of 4 and 6
        /// cells give 10, with the first member's cells at 0 to 3.
        /// </summary>
        public void Add(IStorage storage)
        {
            if (storage == this)
            {
                throw new Exception("Circular dependency.");
            }

            if (storage is SuperStorage)
            {
                throw new Exception("Do not put any SuperContainer into SuperContainers!");
            }

            _containers.Add(storage);

            if (Cells == null)
            {
                Cells = _containers[0].Cells;
            }
            else
            {
                Cells = new Cell[Length];
                var i = 0;
                foreach (var container in _containers)
                {
                    foreach (var cell in container.Cells)
                    {
                        Cells[i] = cell;
                        ++i;
                    }
                }
            }
        }

        public Cell Find(Things.Models.ThingType kind)
        {
            return _containers.Select(container => container.Find(kind))
                .FirstOrDefault(cell => cell != null);
        }

        /// <summary>
        /// Gathers the thing type of each member cell whose type uid is not "None", member by
        /// member, keeping duplicates.
        /// </summary>
        public Things.Models.ThingType[] GetThingTypes()
        {
            var thingTypeList = new List<Things.Models.ThingType>();
            foreach (var container in _containers)
            {
                var thingTypes = container.Cells.Where(cell => cell.Thing.Uid.Uid != "None").Select(cell => cell.Thing.Uid);
                thingTypeList.AddRange(thingTypes);
            }
            return thingTypeList.ToArray();
        }

        public void Clear(bool hardReset = false)
        {
            foreach (var container in _containers)
            {
                container.Clear(hardReset);
            }
        }

        /// <summary>
        /// Only the members present now are subscribed; a storage added later does not receive this
        /// callback.
        /// </summary>
        public void Listen(Action callback)
        {
            foreach (var container in _containers)
            {
                container.Listen(callback);
            }
        }

        public void Unlisten(Action callback)
        {
            foreach (var container in _containers)
            {
                container.Unlisten(callback);
            }
        }

        public void Fire()
        {
            foreach (var container in _containers)
            {
                container.Fire();
            }
        }

        /// <summary>
        /// Rebuilds Cells from each member's current cells, in member order.
        /// </summary>
        public void Resize(int delta)
        {
            var length = 0;
            foreach (var container in _containers)
            {
                length += container.Length;
            }

            Cells = new Cell[length];
            var i = 0;
            foreach (var container in _containers)
            {
                foreach (var cell in container.Cells)
                {
                    Cells[i] = cell;
                    ++i;
                }
            }
        }
    }
}
