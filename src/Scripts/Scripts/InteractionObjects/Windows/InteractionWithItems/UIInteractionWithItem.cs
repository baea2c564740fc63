/*
 * NPC item-request view. It holds a drag-enabled inventory display, the NPC name and request text,
 * and a fixed set of slots that show the requested items. Awake moves the injected inventory
 * selecter under this panel. Listen and Unlisten forward the click and drag callbacks to the
 * inventory display. SetItems and Refresh fill the slots and texts from the manager's data.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Containers;
using InteractableInterface;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using InteractableInterface.Views;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace InteractionObjects.Windows.InteractionWithItems
{
    public class UIInteractionWithItem : AbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _inventory;
        [SerializeField] private Text _name;
        [SerializeField] private Text _wantItem;
        [SerializeField] private UIUpgradableResultSlot[] _items;
        [SerializeField] private Text[] _itemsName;
        
        [Inject] private InteractableSelecterInventory _selecterInventory;
        [Inject] private UpdateInterfaceTree _interfaceTree;
        [Inject] private DiContainer _di;
        private IStorage _inventoryStorage;

        private List<InteractableComponentInventory> _interactableList =
            new List<InteractableComponentInventory>();

        private List<InteractableComponent> _inventorySimple = new List<InteractableComponent>();

        /// <summary>
        /// Making the selecter the last sibling draws it above the panel's other UI children.
        /// </summary>
        private void Awake()
        {
            _selecterInventory.transform.SetParent(this.transform, false);
            _selecterInventory.transform.SetAsLastSibling();
        }

        public void SetInventory(IStorage storage)
        {
            this._inventoryStorage = storage;
            this._inventory.Initialize(storage);
        }

        public void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag,UIDragItem dragItem)
        {
            this._inventory.Listen(onInventory, onInventoryDrag, dragItem);
        }

        public override void Unlisten()
        {
            this._inventory.Unlisten();
        }

        public void Refresh()
        {
            this._inventory.Refresh();
        }

        /// <summary>
        /// Shows as many slots as there are requested items and hides the rest. With 5 slots and 2
        /// items, slots 0 and 1 are filled and slots 2 to 4 are hidden. The quantity and names
        /// arrays must be at least as long as the item array's shown part.
        /// </summary>
        public void SetItems(Item[] itemsForTake, int[] quantity, string[] names)
        {
            for (int i = 0; i < this._items.Length; i++)
            {
                _items[i].gameObject.SetActive(i<itemsForTake.Length);
                _itemsName[i].gameObject.SetActive(i<itemsForTake.Length);
                if (i < itemsForTake.Length)
                {
                    this._items[i].Set(itemsForTake[i], quantity[i], false, -1);
                    this._itemsName[i].text = names[i];
                }
            }
        }

        /// <summary>
        /// Re-initializes the inventory display with the storage on every call before setting the
        /// texts.
        /// </summary>
        public void Refresh(string name, string textWantItem, IStorage storage)
        {
            SetInventory(storage);
            _name.text = name;
            _wantItem.text = textWantItem;
        }
    }
}
