/*
 * Builds item storages, caches them by uid and moves their contents to and from the player's save.
 * A uid maps to one storage, and the cell, stack and joined containers are all wrappers over these
 * shared storages. Load keeps the saved list, so a storage first requested after loading starts
 * from its saved cells. Save writes every storage except the joined ones, whose cells are saved
 * through the storages they join.
 */
using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using Save.Models;
using Things.Models;

namespace Containers.Controllers
{
    public class ContainersFactory
    {
        private readonly Items _items;
        /// <summary>
        /// One entry per uid, with joined storages kept under their "+"-joined key. Entries are
        /// never removed, not even by RemoveAllContainers.
        /// </summary>
        private readonly Dictionary<string, IStorage> _storages = new Dictionary<string, IStorage>();
        /// <summary>
        /// Saved contents from the last Load or Save. It is null before either call and after
        /// RemoveAllContainers.
        /// </summary>
        private List<StorageJson> _saved;

        public ContainersFactory(Items items)
        {
            _items = items;
        }

        public IStorage Container(Storage.Settings settings)
        {
            IStorage storage;
            // A cached storage comes back unchanged, so later settings for the same uid are
            // ignored: Container("Chest", 10) and then Container("Chest", 20) both return the
            // ten-cell storage.
            if (_storages.TryGetValue(settings.Uid, out storage))
            {
                return storage;
            }

            storage = new Storage(settings);
            _storages[settings.Uid] = storage;
            var json = _saved == null ? null : _saved.FirstOrDefault(s => s.U == settings.Uid);
            if (json != null)
            {
                Restore(storage, json);
            }

            return storage;
        }

        public IStorage Container(string uid, int length)
        {
            return Container(new Storage.Settings {Uid = uid, Size = length});
        }

        public CellContainer Cell(Storage.Settings settings)
        {
            return new CellContainer(Container(settings), _items);
        }

        public StackContainer Stack(Storage.Settings settings)
        {
            return new StackContainer(Container(settings), _items);
        }

        /// <summary>
        /// Each call makes a new wrapper, but the joined storage under it is shared and cached.
        /// </summary>
        public StackContainer SuperStack(params Storage.Settings[] settings)
        {
            return new StackContainer(Super(settings), _items);
        }

        public CellContainer MultyCell(params Storage.Settings[] settings)
        {
            return new CellContainer(Super(settings), _items);
        }

        public void ResizeBackpack(int size)
        {
            ResizeStorage("Backpack", size);
        }

        public void ResizeStorage(string uid, int size)
        {
            IStorage storage;
            if (!_storages.TryGetValue(uid, out storage))
            {
                return;
            }

            storage.Resize(size);
            // An unknown uid returns above with no change. Joined storages that hold this one also
            // get Resize(0), the same step Restore takes after it grows a storage.
            foreach (var super in _storages.Values.OfType<SuperStorage>().Where(s => s.Containers.Contains(storage)))
            {
                super.Resize(0);
            }

            storage.Fire();
        }

        public void Load(PlayerJson player)
        {
            _saved = player.Containers;
            foreach (var json in _saved ?? new List<StorageJson>())
            {
                IStorage storage;
                if (_storages.TryGetValue(json.U, out storage) && !(storage is SuperStorage))
                {
                    Restore(storage, json);
                }
            }
        }

        public void Save(PlayerJson player)
        {
            // Joined storages are skipped because their cells are saved through the storages they
            // join.
            player.Containers = _storages.Values.Where(s => !(s is SuperStorage)).Select(ToJson).ToList();
            _saved = player.Containers;
        }

        public void RemoveAllContainers()
        {
            _saved = null;
            foreach (var storage in _storages.Values)
            {
                storage.Clear(true);
                storage.Fire();
            }
        }

        private IStorage Super(Storage.Settings[] settings)
        {
            // The key joins the parts' uids in the given order, so Backpack and Belt give
            // "Backpack+Belt", and the same parts in another order make a second joined storage.
            var uid = string.Join("+", settings.Select(s => s.Uid));
            IStorage storage;
            if (!_storages.TryGetValue(uid, out storage))
            {
                var super = new SuperStorage(uid);
                foreach (var s in settings)
                {
                    super.Add(Container(s));
                }

                _storages[uid] = storage = super;
            }

            return storage;
        }

        private void Restore(IStorage storage, StorageJson json)
        {
            // A storage only grows to fit the save. If the save is shorter, cells past its end
            // keep what they held.
            if (json.C.Length > storage.Length)
            {
                storage.Resize(json.C.Length);
                foreach (var super in _storages.Values.OfType<SuperStorage>().Where(s => s.Containers.Contains(storage)))
                {
                    super.Resize(0);
                }
            }

            for (var i = 0; i < json.C.Length; i++)
            {
                var data = json.C[i];
                // An empty saved cell and a uid that Items no longer knows both leave the cell
                // reset.
                var item = data == null ? null : _items.Get(data.T);
                if (item == null)
                {
                    storage.Cells[i].Reset();
                }
                else
                {
                    storage.Cells[i].Set(item, data.Q, data.D);
                }
            }
        }

        private static StorageJson ToJson(IStorage storage)
        {
            var json = new StorageJson(storage.Uid, storage.Length);
            for (var i = 0; i < storage.Length; i++)
            {
                var cell = storage.Cells[i];
                json.C[i] = cell.Thing == null ? null : new CellData {T = cell.Thing.Uid.Uid, Q = cell.Quantity, D = cell.Durability};
            }

            return json;
        }
    }
}
