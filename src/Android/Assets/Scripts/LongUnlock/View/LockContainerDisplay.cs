/*
 * Lays out one UI cell per slot of a lock storage and keeps the cells in step with its contents.
 * Cells are pooled: Build hides all existing cells and then reactivates or creates as many as the
 * storage holds. Each new cell gets an ItemObjectDescription and Zenject injection. Refresh copies
 * each storage slot's item, count, background and selection onto the cell with the same index.
 * Listen binds each cell to its index, so click and drag callbacks report the right slot.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Components;
using Acme.Helpers;
using Acme.Localization.Components;
using Containers;
using InteractableDescription.Views;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;

namespace InteractionObjects.LongUnlock
{
    public class LockContainerDisplay : MonoBehaviour
    {
        [SerializeField]
        private UICellForLock _prefab;

        private IStorage _storage;
        [Inject] 
        private DiContainer _di;

        private Transform _container;
        /// <summary>
        /// Pooled cells, including inactive ones; position i matches storage slot i and
        /// _descriptions[i].
        /// </summary>
        public  readonly List<UICellForLock> Cells = new List<UICellForLock>();
        /// <summary>
        /// Parallel to Cells: Create appends to both lists together, which keeps their indexes
        /// aligned.
        /// </summary>
        private List<ItemObjectDescription> _descriptions = new List<ItemObjectDescription>();
    
        public void Initialize(IStorage storage)
        {
            // A null storage leaves the display and its previous storage untouched.
            if (storage == null) return;
            _storage = storage;
            _container = transform;
            Build(storage.Length);
        }
    
        /// <summary>
        /// Example: with 5 pooled cells and a storage length of 3, all 5 are hidden. Get then takes
        /// the first inactive cell three times, reactivating cells 0, 1 and 2, while cells 3 and 4
        /// stay hidden.
        /// </summary>
        private void Build(int count)
        {
            foreach (var cell in Cells)
            {
                cell.Deactivate();
            }
        
            for (var i = 0; i < count; i++)
            {
                var cell = Get();
                cell.Clear();
                cell.Activate();
            }
        }
    
        private UICellForLock Get()
        {
            // Reuses the earliest inactive cell and instantiates a new one only when none is free.
            return Cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }
    
        private UICellForLock Create()
        {
            // Without a prefab, walks up the parent chain collecting object names so the error
            // points at the scene location, then returns null.
            if (_prefab == null)
            {
                var containers = gameObject;
                var fullPath = string.Empty;
                do
                {
                    fullPath = containers.name + "." + fullPath;
                    containers = containers.transform.parent.gameObject;
                } while (containers.transform.parent != null);
                Debug.LogErrorFormat("[{0}] on {1} UIDragItemCell prefab in null", GetType(), fullPath);
                return null;
            }
            var cell = Instantiate(_prefab, _container, false);
            var item = cell.gameObject.AddComponent<ItemObjectDescription>();
            _descriptions.Add(item);
            // Injecting after AddComponent lets Zenject fill the new ItemObjectDescription as well
            // as the cell's own components.
            _di.InjectGameObject(cell.gameObject);
            Cells.Add(cell);
            return cell;
        }
    
        public void Refresh()
        {
            // Iterates over the storage's slots, so Cells and _descriptions must hold at least as
            // many entries; Build sizes them from the same storage.
            for (var i = 0; i < _storage.Cells.Length; i++)
            {
                var cell = _storage.Cells[i];
                if (cell.Thing == null)
                {
                    // An empty slot loses its icon, count, background and description.
                    Cells[i].Clear();
                    Cells[i].ClearBackground();
                    _descriptions[i].SetItem(null);
                    continue;
                }
                if (Cells[i] == null) continue;
                _descriptions[i].SetItem(cell.Thing);
                Cells[i].Set(cell);
                // The one-argument call resolves to the SetBackground(string) overload, which
                // clears the background when the thing has no background icon.
                Cells[i].SetBackground(cell.Thing.BackgroundIcon);
                
                if (cell.Selected)
                {
                    Cells[i].Select();
                }
                else
                {
                    Cells[i].Deselect();
                }
            }
        }
    
        public void Listen(System.Action<int, IStorage> onClick, System.Action<int, IStorage> onDrag, UIDragItem dragItem
        )
        {
            for (var i = 0; i < Cells.Count; i++)
            {
                var index = i;
                Cells[index].Listen(index, onClick, onDrag, dragItem, _storage);
            }
        }

        public void Unlisten()
        {
            foreach (var cell in Cells)
            {
                if(cell == null)
                    continue;
                cell.Unlisten();
            }
        }
    }
}
