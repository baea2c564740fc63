/*
 * Inventory panel that pairs a drag container display for the inventory with one for the belt,
 * each bound to a storage through SetInventory and SetBelt. Awake needs both storages set, then
 * attaches two interactable components to every cell. Inventory cells get a ToBelt-prefixed
 * component aimed at the second belt cell, plus a plain component keyed by thing uid or index.
 * Belt cells get the same pair of components. Listen and Unlisten connect and release the displays
 * and the use, split and remove buttons, whose highlight state SetUse, SetSplit, SetRemove and
 * Deselect toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Other;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels {
    public class UIInventoryPanel : AbstractPanel {
        [SerializeField]
        private UIDragContainerDisplay _inventory;

        [SerializeField]
        private UIDragContainerDisplay _belt;

        [SerializeField]
        private Text _dublon;

        [SerializeField]
        private UISimpleButton _use;

        [SerializeField]
        private UISimpleButton _split;

        [SerializeField]
        private UISimpleButton _remove;

        [SerializeField]
        private UIElementHighlight _useButton;

        [SerializeField]
        private UIElementHighlight _splitButton;

        [SerializeField]
        private UIElementHighlight _removeButton;
        
        [SerializeField] 
        private Text _inventoryFull;
        
        [Inject]
        private InteractableSelecterInventory _selecterInventory;
        
        [Inject]
        private UpdateInterfaceTree _interfaceTree;

        [Inject]
        private DiContainer _di;

        #region SerializeField Methods

        private IStorage _inventoryStorage;
        private IStorage _beltStorage;
        /// <summary>
        /// Each list is filled in step with its display's cells, so entry i belongs to storage cell
        /// i: _interactableList and _inventorySimple for the inventory, _beltSimple for the belt.
        /// </summary>
        private readonly List<InteractableComponentInventory> _interactableList = new List<InteractableComponentInventory>();
        private readonly List<InteractableComponent> _inventorySimple = new List<InteractableComponent>();
        private readonly List<InteractableComponent> _beltSimple = new List<InteractableComponent>();

        private void Awake() {
            // Reparents the injected selecter under this panel without keeping its world position,
            // and moves it last so it renders above the cells.
            _selecterInventory.transform.SetParent(transform, false);
            _selecterInventory.transform.SetAsLastSibling();

            // Both initializers read _inventoryStorage and _beltStorage, so SetInventory and
            // SetBelt must be called before Awake. The interface-tree signal fires only after all
            // components exist.
            InitializeInteractableInventory();
            InitializeInteractableBelt();
            
            _interfaceTree.Fire();
        }

        public void SetBlink(bool cond, int index)
        {
            _inventory.Cells[index].SetBlink(cond);
        }
        
        private void InitializeInteractableInventory() {
            int count = _inventory.Cells.Count;
            for (int index = 0; index < count; index++) {
                UIDragItemCell uiDragItemCell = _inventory.Cells[index];
                var interactable = uiDragItemCell.gameObject.AddComponent<InteractableComponentInventory>();
                var cell = _inventoryStorage.Cells[index];
                // Example: an empty cell 3 gets "ToBelt3" here and "3" below, and a cell holding a
                // thing with uid abc gets "ToBeltabc" and "abc". The target is belt cell 1, so the
                // belt needs at least two cells.
                var id = cell.Thing == null ? "ToBelt" + index : "ToBelt" + cell.Thing.Uid.Uid;
                interactable.Set(id, _belt.Cells[1].transform);
                // When a drag ends on one of the belt cells, the component is clicked and then
                // cleared from selection.
                uiDragItemCell.ListenEndDrag(interactable.OnStart, obj => {
                    if (_belt.Cells.Any(f => f.gameObject == obj)) {
                        interactable.OnClick();
                        interactable.Deselect();
                        interactable.IsSelected = false;
                    }
                });
                _di.Inject(interactable);
                _interactableList.Add(interactable);

                var simpleInteractable = uiDragItemCell.gameObject.AddComponent<InteractableComponent>();
                id = cell.Thing == null ? index.ToString() : cell.Thing.Uid.Uid;
                simpleInteractable.SetComponentUid(id);
                _di.Inject(simpleInteractable);
                _inventorySimple.Add(simpleInteractable);
            }
        }

        
        private void InitializeInteractableBelt() {
            int count = _belt.Cells.Count;
            for (int index = 0; index < count; index++) {
                UIDragItemCell uiDragItemCell = _belt.Cells[index];
                var interactable = uiDragItemCell.gameObject.AddComponent<InteractableComponentInventory>();
                // Belt interactables are keyed "inventory" plus the index whatever the cell holds,
                // and are aimed at belt cell 1. They are injected but not kept in any list.
                interactable.Set("inventory" + index, _belt.Cells[1].transform);
                _di.Inject(interactable);

                var simpleInteractable = uiDragItemCell.gameObject.AddComponent<InteractableComponent>();
                // The belt storage must have at least as many cells as the belt display.
                var cell = _beltStorage.Cells[index];
                var uid = cell.Thing == null ? index.ToString() : cell.Thing.Uid.Uid;
                simpleInteractable.SetComponentUid(uid);
                _di.Inject(simpleInteractable);
                _beltSimple.Add(simpleInteractable);
            }
        }


        #endregion

        public void SetInventory(IStorage storage) {
            _inventoryStorage = storage;
            _inventory.Initialize(storage);
        }

        public void SetBelt(IStorage storage) {
            _beltStorage = storage;
            _belt.Initialize(storage);
        }

        public void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag, Action<int, IStorage> onBelt, Action<int, IStorage> onBeltDrag, Action onUse, Action onSplit, Action onRemove, UIDragItem dragItem) {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
            _belt.Listen(onBelt, onBeltDrag, dragItem);
            _use.Listen(onUse);
            _split.Listen(onSplit);
            _remove.Listen(onRemove);
        }

        public override void Unlisten() {
            _inventory.Unlisten();
            _belt.Unlisten();
            _use.Unlisten();
            _split.Unlisten();
            _remove.Unlisten();
        }

        public void SetDublon(int count) {
            _dublon.text = count.ToString();
        }

        public void Refresh() {
            _belt.Refresh();
            _inventory.Refresh();
        }

        private void RefreshInteractable()
        {
            int count = _interactableList.Count;
            for (int index = 0; index < count; index++) {
                var cell = _inventoryStorage.Cells[index];
                var id = cell.Thing == null ? index.ToString() : cell.Thing.Uid.Uid;
                _interactableList[index].Set("ToBelt" + id, _belt.Cells[1].transform);
                _inventorySimple[index].SetComponentUid(id);
            }

            count = _beltSimple.Count;
            for (int index = 0; index < count; index++) {
                var cell = _beltStorage.Cells[index];
                var uid = cell.Thing == null ? index.ToString() : cell.Thing.Uid.Uid;
                _beltSimple[index].SetComponentUid(uid);
            }
            
            _interfaceTree.Fire();
        }

        public void SetUse(bool actual) {
            // True highlights the use button and false restores its default look; SetSplit and
            // SetRemove do the same for their own buttons.
            if (actual) {
                _useButton.SetHighlight();
            } else {
                _useButton.SetDefault();
            }
        }

        public void SetSplit(bool actual) {
            if (actual) {
                _splitButton.SetHighlight();
            } else {
                _splitButton.SetDefault();
            }
        }

        public void SetRemove(bool actual) {
            if (actual) {
                _removeButton.SetHighlight();
            } else {
                _removeButton.SetDefault();
            }
        }

        public void Deselect() {
            // Resets all three action buttons to their default look.
            _useButton.SetDefault();
            _splitButton.SetDefault();
            _removeButton.SetDefault();
        }

        public bool IsActive() {
            // activeSelf reflects only this object's own flag and ignores whether a parent is
            // inactive.
            return gameObject.activeSelf;
        }

        public void ShowInventoryFull(bool cond)
        {
            // Compares first so that SetActive is called only when the state actually changes.
            if (_inventoryFull.gameObject.activeSelf != cond)
            {
                _inventoryFull.gameObject.SetActive(cond);
            }
        }
    }
}
