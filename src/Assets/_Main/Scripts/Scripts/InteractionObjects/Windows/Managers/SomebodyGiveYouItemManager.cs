/*
 * Runs a one-grid window where an interaction object either hands items to the player or takes
 * them, depending on the current event's rule. Attach reads the item uid-to-count map from
 * InteractionManager, builds a Storage with one cell per entry and shows it. Listen binds the main
 * button. Under Give, the occupied cells go to the add-item-group signal, and once space is
 * confirmed the manager reports ObjectGiveItem and closes. Under Take, the cells become
 * ingredients for the remove-items signal; OnEnoughIngredients then reports ObjectTakeItem,
 * subtracts the items from the backpack, empties the storage and goes back. Attach must run before
 * either button action, because both read _storage.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Survival.Views.UIPanels;
using Survival.Windows;
using Survival.Signals;
using System.Collections.Generic;
using Acme.Gui.Signals;
using InteractableInterface.Signals;
using Containers.Controllers;
using Containers.Models;
using ItemsPurchase.Signals01;
using Survival;
using Survival.Controllers;
using Things.Models;
using UnityEngine;
using System.Linq;
using InteractionObjects.Model;
using ItemsPurchase;

namespace InteractionObjects.Windows.Managers
{
	public class SomebodyGiveYouItemManager: IBackpack, IPanel
	{
		private readonly UIDropContainerPanel _view;
		private readonly LocalizationManager _localization;
		private readonly ScreenStateChange _stateChange;
		private readonly AddItemGroup _addItemGroup;
		private readonly OnBack _onBack;
		private readonly InteractionManager _interactionManager;
		private readonly Items _itemsDb;
		private readonly StackContainer _backpack;
		private readonly UpdateInterfaceTree _interfaceTree;
		private readonly TryRemoveItems01 _removeItems;
		/// <summary>
		/// Captured at Attach. Its enumeration order matches the cell order in _storage, which lets
		/// Refresh pair entries and cells by index.
		/// </summary>
		private Dictionary<string, int> _items;
		private Containers.Models.Storage _storage;
		
		public string Uid
		{
			get { return "ItemGiver"; }
		} 

		public SomebodyGiveYouItemManager(
			UIDropContainerPanel view,
			LocalizationManager localization,
			ScreenStateChange stateChange,
			AddItemGroup addItemGroup,
			OnBack onBack,
			InteractionManager interactionManager,
			Items itemsDb,
			StackContainer backpack,
			TryRemoveItems01 removeItems,
			UpdateInterfaceTree interfaceTree)
		{
			this._view = view;
			this._localization = localization;
			this._stateChange = stateChange;
			this._addItemGroup = addItemGroup;
			this._onBack = onBack;
			this._interactionManager = interactionManager;
			this._itemsDb = itemsDb;
			this._backpack = backpack;
			_interfaceTree = interfaceTree;
			_removeItems = removeItems;
		}

		public void Attach(Transform parent)
		{
			this._view.Attach(parent);
			this._items = _interactionManager.Items;
			this._storage = CreateStorage(this._items);
			this._view.Set(this._storage);
			this._view.ShowVideoButton(false);
			Refresh();
		}

		/// <summary>
		/// One cell per entry in enumeration order. For example, {wood:3, stone:2} gives cell 0
		/// holding 3 wood and cell 1 holding 2 stone, with each uid resolved through the item
		/// database.
		/// </summary>
		private Containers.Models.Storage CreateStorage(Dictionary<string, int> items)
		{
			var settings = new Storage.Settings()
			{
				Size = items.Count
			};
            var storage = new Storage(settings);
			int count = 0;
			foreach (var item in items)
			{
				storage.Cells[count].Put(_itemsDb.Get(item.Key), item.Value);
				count++;
			}
			return storage;
		}

		/// <summary>
		/// Pairs the i-th dictionary entry with cell i; this works because both come from the same
		/// enumeration in CreateStorage.
		/// </summary>
		private void Refresh()
		{
			var rule = _interactionManager.GetCurrentEvent().Rule;
			for (int i = 0; i < this._items.Count; i++)
			{
				var item = this._items.ElementAt(i);
				var cell = this._storage.Cells[i];
				string name = this._localization.Get(cell.Thing.Uid + ".Name");
				// Always false under Give. Under Take it is true when the backpack holds fewer
				// than the listed count.
				bool notEnough = rule == InteractionRules.Take && !CheckItem(item);
				this._view.Refresh();
			}
		}

		public void Detach()
		{
			this._view.Detach();
		}

		/// <summary>
		/// Fires the interface tree update before filling the view. The header is the object's
		/// localized name and the picture comes from the current event.
		/// </summary>
		public void Listen()
		{
			this._interfaceTree.Fire();
			string name = _localization.Get(_interactionManager.CurrentObject.Uid, "Name");
			var ev = _interactionManager.GetCurrentEvent();
			string buttonKey = ev.ButtonKey;
			Action onGiveAll = OnGiveAll;
			string description = "ContainerOpened.Description3";
			// Only the Take rule swaps in OnTakeAll and description key 4. Every other rule keeps
			// OnGiveAll with key 3.
			if (ev.Rule == InteractionRules.Take)
			{
				onGiveAll = OnTakeAll;
				description = "ContainerOpened.Description4";
			}
			var spriteMain = Other.UISupport.UISupport.GetSprite(ev.Picture);
			this._view.Listen(name, spriteMain, onGiveAll, null, null, null, null, buttonKey, description);
		}

		public void Unlisten()
		{
			this._view.Unlisten();
		}

		/// <summary>
		/// Turns each cell into an ingredient for the remove-items flow. The actual removal happens
		/// in OnEnoughIngredients, reached through the OnEnough callback.
		/// </summary>
		private void OnTakeAll()
		{
			// One ingredient per cell, so a cell with 3 wood yields Amount 3 with that item.
			var ingredients = new Ingredient[this._storage.Cells.Length];
			for (var i = 0; i < ingredients.Length; i++)
			{
				ingredients[i] = new Ingredient
				{
					Amount = _storage.Cells[i].Quantity,
					Item = _storage.Cells[i].Thing,
					Thing = _storage.Cells[i].Thing.Uid
				};
			}
			var data = new ItemsPurchaseManager.IngredientData
			{
				Ingredients = ingredients,
				OnEnough = OnEnoughIngredients,
				Placement = "buy.ingridients.questObject"
			};
			_removeItems.Fire(data);
		}

		/// <summary>
		/// Reports the take to the interaction manager, then subtracts each cell's quantity from
		/// the backpack. The storage is then emptied and the back signal fires.
		/// </summary>
		private void OnEnoughIngredients()
		{
			this._interactionManager.ObjectTakeItem();
			foreach (var cell in this._storage.Cells)
			{
				_backpack.Remove(cell.Thing.Uid, cell.Quantity);
			}
			this._storage.Clear(true);
			_onBack.Fire();
		}

		/// <summary>
		/// Only occupied cells are offered. CloseWithTake runs once the inventory has room, and the
		/// placement string carries the storage uid.
		/// </summary>
		private void OnGiveAll()
		{
			var cells = this._storage.Cells.Where(c => c != null && c.Thing != null).ToArray();
			var data = new InventoryObserver.Data
			{
				Cells = cells,
				OnSpaceEnough = CloseWithTake,
				Placement = "GiveYouItems." + this._storage.Uid
			};
			this._addItemGroup.Fire(data);
		}
		
		/// <summary>
		/// True when the backpack count reaches the required amount; for example, holding 2 against
		/// a need of 3 gives false.
		/// </summary>
		private bool CheckItem(KeyValuePair<string, int> item)
		{
			int count = _backpack.Count(item.Key);
			return count >= item.Value;
		}

		private void CloseWithTake()
		{
			_interactionManager.ObjectGiveItem();
			CloseWindow();
		}

		/// <summary>
		/// Besides going back, resets the screen state to None.
		/// </summary>
		private void CloseWindow()
		{
			this._onBack.Fire();
			this._stateChange.Fire(ScreenState.None);
		}
	}
}
