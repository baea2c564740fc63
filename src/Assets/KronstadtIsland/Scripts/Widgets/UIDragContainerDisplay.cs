/*
 * Displays a storage as draggable item cells, each paired with an ItemObjectDescription component
 * at the same list index. Initialize builds a chosen number of active cells, reusing inactive ones
 * before creating new ones from the prefab, and AddCell can also adopt an existing cell into the
 * pool. Refresh copies each storage slot's item, background and selection into the cell and
 * description at the same index. Listen gives every cell its index, the storage and the shared
 * drag item.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using InteractableDescription.Views;
using Survival.Widgets.UI.Cells_Controllers;
using Zenject;
using Containers;
using Acme.Helpers;
using Things.Models;

namespace Survival.Widgets
{
    public class UIDragContainerDisplay : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Cells and _descriptions grow together whenever a cell is added, so index i of one
        /// matches index i of the other; entries are never removed.
        /// </summary>
        public readonly List<UIDragItemCell> Cells = new List<UIDragItemCell>();
        private List<ItemObjectDescription> _descriptions = new List<ItemObjectDescription>();

        [SerializeField] private UIDragItemCell _prefab;

        private IStorage _storage;
        [Inject] private DiContainer _di;
        private Transform _container;

        #endregion

        #region Public Methods

        public void Initialize(IStorage storage)
        {
            Initialize(storage, storage.Length);
        }

        /// <summary>
        /// A null storage leaves the previous storage and cells in place; length sets how many
        /// cells are active, independent of storage.Length.
        /// </summary>
        public void Initialize(IStorage storage, int length)
        {
            if (storage == null)
                return;
            _storage = storage;
            _container = transform;
            Build(length);
        }

        private void Build(int count)
        {
            foreach (var cell in Cells)
            {
                GameObjectHelpers.Deactivate(cell);
            }

            for (var i = 0; i < count; i++)
            {
                var cell = Get();
                cell.Clear();
                GameObjectHelpers.Activate(cell);
            }
        }

        private UIDragItemCell Get()
        {
            return Cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }

        /// <summary>
        /// Reuses the first inactive pooled cell if there is one; existingCell is adopted only when
        /// all cells are active, so it is not necessarily the cell that gets activated.
        /// </summary>
        public void AddCell(UIDragItemCell existingCell)
        {
            var cell = Cells.FirstOrDefault(x => !x.gameObject.activeSelf)
                       ?? CreateExisting(existingCell);
            cell.Clear();
            GameObjectHelpers.Activate(cell);
        }

        /// <summary>
        /// An adopted cell gets its own description component and injection, the same as a
        /// prefab-made cell.
        /// </summary>
        private UIDragItemCell CreateExisting(UIDragItemCell existingCell)
        {
            var desc = existingCell.gameObject.AddComponent<ItemObjectDescription>();
            _descriptions.Add(desc);
            _di.InjectGameObject(existingCell.gameObject);
            Cells.Add(existingCell);
            return existingCell;
        }

        private UIDragItemCell Create()
        {
            // Without a prefab, logs this object's path, built by walking upward, and returns
            // null. The walk stops before the root, so for Root/Canvas/Panel/Grid the path is
            // "Canvas.Panel.Grid.".
            if (_prefab == null)
            {
                var parentObject = this.gameObject;
                string hierarchyPath = String.Empty;
                do
                {
                    hierarchyPath = parentObject.name + "." + hierarchyPath;
                    parentObject = parentObject.transform.parent.gameObject;
                } while (parentObject.transform.parent != null);

                Debug.LogErrorFormat("[{0}] on {1} UIDragItemCell prefab in null", this.GetType(), hierarchyPath);
                return null;
            }
            
            var cell = Instantiate(_prefab, _container, false);
            var desc = cell.gameObject.AddComponent<ItemObjectDescription>();
            _descriptions.Add(desc);
            _di.InjectGameObject(cell.gameObject);
            Cells.Add(cell);

            return cell;
        }

        /// <summary>
        /// Walks the storage slots rather than the cells, so the pool must hold at least as many
        /// cells as the storage has slots. An empty slot clears its cell, background and
        /// description; a filled slot sets the item, background icon and selection highlight.
        /// </summary>
        public void Refresh()
        {
            for (var i = 0; i < _storage.Cells.Length; i++)
            {
                var cell = _storage.Cells[i];
                if (cell.Thing == null)
                {
                    Cells[i].Clear();
                    Cells[i].ClearBackground();
                    _descriptions[i].SetItem(null);
                }
                else
                {
                    if (Cells[i] == null)
                        continue;

                    _descriptions[i].SetItem(cell.Thing);
                    Cells[i].Set(cell);
                    Cells[i].SetBackground(cell.Thing.BackgroundIcon);
                    if (cell.Selected)
                        Cells[i].Select();
                    else
                        Cells[i].Deselect();
                }
            }
        }

        /// <summary>
        /// index copies i for each cell; every pooled cell, active or not, is wired to the current
        /// storage.
        /// </summary>
        public void Listen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem)
        {
            for (var i = 0; i < Cells.Count; i++)
            {
                var index = i;
                Cells[index].Listen(index, onClick, onDrag, dragItem, _storage);
            }
        }

        public void Unlisten()
        {
            foreach (UIDragItemCell cell in Cells)
            {
                if(cell != null)
                    cell.Unlisten();
            }
        }

        #endregion
    }
}
