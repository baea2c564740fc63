/*
 * Wraps a belt container display in the HUD and gives each belt cell an InteractableComponentBelt
 * whose uid follows the cell's contents: the thing's uid when the cell holds one, otherwise the
 * cell index as text. Initialize must supply the storage before Awake builds these components.
 * Refresh redraws the display, re-syncs the uids and fires the interface-tree signal. The
 * PressCellButton overloads turn a uid, a ThingClass or an index into a cell and simulate a click
 * on both the cell and its interactable component. OnSelect clicks a component only when it
 * matches the storage's selected cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Weapon.Models;
using Survival.Widgets;
using Things.Enums;
using UnityEngine;
using Zenject;

namespace Survival.Views.Panels {
    public class UIHudBeltPanel : AbstractPanel {
        [SerializeField]
        private UIContainerDisplay _belt;
        private IStorage _beltStorage;
        /// <summary>
        /// Filled in the same order as _belt._cells, so position i here, cell i in the display and
        /// Cells[i] in the storage all refer to the same slot.
        /// </summary>
        private readonly List<InteractableComponentBelt> _interactableList = new List<InteractableComponentBelt>();
        [Inject]
        private DiContainer _di;
        [Inject]
        private UpdateInterfaceTree _interfaceTree;
        [Inject]
        private readonly WeaponModels _weaponModels;

        /// <summary>
        /// Reads _beltStorage, so Initialize has to run before Awake, and the display must not have
        /// more cells than the storage. Example: an empty slot 0 gets the uid "0", and a slot 1
        /// holding a thing gets that thing's uid.
        /// </summary>
        private void Awake() {
            gameObject.SetActive(false);
            int index = 0;
            foreach (UIItemCell uIItemCell in _belt._cells) {
                InteractableComponentBelt interactableComponentBelt = uIItemCell.gameObject.AddComponent<InteractableComponentBelt>();
                Cell cell = _beltStorage.Cells[index];
                interactableComponentBelt.SetComponentUid(cell.Thing == null ? index.ToString() : cell.Thing.Uid.Uid);
                interactableComponentBelt.Listen(OnSelect);
                _di.Inject(interactableComponentBelt);
                _interactableList.Add(interactableComponentBelt);
                index++;
            }
        }

        /// <summary>
        /// Finds the component by uid and the first selected storage cell. It clicks only if that
        /// cell holds a thing whose uid equals the component's, so a selected empty cell never
        /// triggers a click.
        /// </summary>
        private void OnSelect(string obj) {
            InteractableComponentBelt interactableComponentBelt =
                _interactableList.FirstOrDefault(f => f.ComponentUid == obj);
            Cell cell = _beltStorage.Cells.FirstOrDefault(f => f.Selected);
            if (cell != null && interactableComponentBelt != null) {
                if (cell.Thing != null && cell.Thing.Uid.Uid == interactableComponentBelt.ComponentUid) {
                    interactableComponentBelt.OnPointerClick(null);
                }
            }
        }

        public void Listen(Action<int> onBelt) {
            _belt.Listen(onBelt);
        }

        public override void Unlisten() {
            _belt.Unlisten();
        }

        public void Initialize(IStorage beltStorage) {
            _beltStorage = beltStorage;
            _belt.Initialize(beltStorage);
        }

        public void OnHideBeltBar(bool state) { }

        public void Refresh() {
            _belt.Refresh();
            RefreshInteractable();
        }

        /// <summary>
        /// Runs after the display redraws so each component's uid matches the cell's current
        /// contents; for example, a slot 2 that was just emptied goes back to the uid "2". The
        /// interface-tree signal fires once all uids are updated.
        /// </summary>
        private void RefreshInteractable() {
            int index = 0;
            foreach (InteractableComponentBelt interactableComponentBelt in _interactableList) {
                Cell cell = _beltStorage.Cells[index];
                interactableComponentBelt.SetComponentUid(cell.Thing == null ? index.ToString() : cell.Thing.Uid.Uid);
                index++;
            }

            _interfaceTree.Fire();
        }

        public void PressCellButton(int index) {
            try {
                _belt._cells[index].OnPointerClick(null);
                _belt._cells[index].GetComponent<InteractableComponentBelt>().OnPointerClick(null);
            } catch (NullReferenceException ex) {
                Debug.LogError(ex.Message);
            }
        }

        public bool PressCellButton(string itemUid) {
            int indexSel = -1;
            // Stops at the first slot whose thing has the given uid and returns false when no slot
            // matches.
            for (int i = 0; i < _beltStorage.Length; i++) {
                if (_beltStorage.Cells[i].Thing != null && _beltStorage.Cells[i].Thing.Uid.Uid == itemUid) {
                    indexSel = i;
                    break;
                }
            }

            if (indexSel == -1) {
                return false;
            }

            PressCellButton(indexSel);
            return true;
        }

        private static bool IsWeapon(Cell cell) {
            return cell != null && cell.Thing != null && cell.Thing.Kind == ThingClass.Weapon;
        }

        public WeaponModel PressCellWeapon() {
            if (IsWeapon(_beltStorage.Selected)) {
                return _weaponModels.Get(_beltStorage.Selected.Thing.Uid.Uid);
            }

            return null;
        }

        public bool PressCellButton(ThingClass type) {
            // Returns true without clicking when nothing is selected or the selected thing already
            // has the requested kind. Example: with belt [Food, empty, Weapon], slot 0 selected
            // and type Weapon, the scan finds index 2, presses it and returns true; with no weapon
            // on the belt it returns false.
            if (_beltStorage.Selected == null || (_beltStorage.Selected.Thing != null && _beltStorage.Selected.Thing.Kind == type)) {
                return true;
            }

            int indexSel = -1;
            for (int i = 0; i < _beltStorage.Length; i++) {
                if (_beltStorage.Cells[i].Thing != null && _beltStorage.Cells[i].Thing.Kind == type) {
                    indexSel = i;
                    break;
                }
            }

            if (indexSel == -1) {
                return false;
            }

            PressCellButton(indexSel);
            return true;
        }
    }
}
