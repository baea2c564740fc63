/*
 * Runs an exchange window: the object requires items from the player (InteractionManager.Have) and
 * offers items in return (InteractionManager.Items). Attach builds one storage per map but shows
 * only the required one, coloring each row by whether the backpack holds enough. The main button
 * sends the required items to the remove-items flow. When that flow reports enough, the manager
 * reports the take, subtracts the required items and offers the rewarded cells to the
 * add-item-group signal. CloseWithTake then reports the give and closes once space is confirmed.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using System.Linq;
using Acme.Localization.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models;
using InteractableInterface.Signals;
using InteractionObjects.Model;
using InteractionObjects.Windows.View;
using ItemsPurchase;
using ItemsPurchase.Signals01;
using Survival;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using UnityEngine;

namespace InteractionObjects.Windows.Managers
{
	public class UnknownContainerManager : IBackpack, IPanel
	{
		private readonly UIUnknownContainer _view;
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
		/// Required uid-to-count map. Its order matches the cells of _requireStorage, so Refresh
		/// can index both by position.
		/// </summary>
		private Dictionary<string, int> _require;
		private Containers.Models.Storage _requireStorage;
		/// <summary>
		/// Offered uid-to-count map, used only to fill _offerStorage for the reward.
		/// </summary>
		private Dictionary<string, int> _offer;
		private Containers.Models.Storage _offerStorage;
		
		public string Uid
		{
			get { return "Exchange"; }
		} 

		public UnknownContainerManager(
			UIUnknownContainer view,
			LocalizationManager localization,
			ScreenStateChange stateChange,
			AddItemGroup addItemGroup,
			OnBack onBack,
			InteractionManager interactionManager,
			Items itemsDb,
			StackContainer backpack,
			UpdateInterfaceTree interfaceTree,
			TryRemoveItems01 removeItems)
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
			this._offer = _interactionManager.Items;
			this._require = _interactionManager.Have;
			this._offerStorage = CreateStorage(this._offer);
			this._requireStorage = CreateStorage(this._require);
			// Only the required items are displayed; the offer storage stays off-screen until the
			// trade succeeds.
			this._view.Set(this._requireStorage);
			Refresh();
		}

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
		/// Row i is white when the backpack count meets the requirement and red otherwise. For
		/// example, 1 held against 2 needed turns red.
		/// </summary>
		private void Refresh()
		{
			for (var i = 0; i < this._require.Count; i++)
			{
				var item = this._require.ElementAt(i);
				var cell = this._requireStorage.Cells[i];
				string name = this._localization.Get(cell.Thing.Uid + ".Name");
				var notEnough = !CheckItem(item);
				this._view.RefreshRequired(i, cell, name, !notEnough ? Color.white : Color.red);
			}
		}

		public void Detach()
		{
			this._view.Detach();
		}

		public void Listen()
		{
			this._interfaceTree.Fire();
			string name = _localization.Get(_interactionManager.CurrentObject.Uid, "Name");
			var ev = _interactionManager.GetCurrentEvent();
			string buttonKey = ev.ButtonKey;
			// The object uid is passed where the view expects a description; the view uses it as
			// the localization table with the key "Description".
			var uid = _interactionManager.CurrentObject.Uid;
			this._view.Listen(name, uid, OnTakeAll, buttonKey);
		}

		public void Unlisten()
		{
			this._view.Unlisten();
		}

		/// <summary>
		/// Builds ingredients from the Keys and Values arrays, which enumerate in the same order,
		/// so counts[i] belongs to names[i].
		/// </summary>
		private void OnTakeAll()
		{
			var ingredients = new Ingredient[this._require.Count];
			var counts = this._require.Values.ToArray();
			var names = this._require.Keys.ToArray();
			for (var i = 0; i < ingredients.Length; i++)
			{
				var item = _itemsDb.Get(names[i]);
				ingredients[i] = new Ingredient
				{
					Amount = counts[i],
					Item = item,

					Thing = item.Uid
				};
			}
			var data = new ItemsPurchaseManager.IngredientData(){Ingredients =  ingredients, OnEnough =  OnEnoughIngredients, Placement = "buy.ingridients.exchange" };
			_removeItems.Fire(data);
		}
		
		/// <summary>
		/// Only reached as the OnEnough callback from the remove-items flow. The required items are
		/// subtracted before the reward is offered.
		/// </summary>
		private void OnEnoughIngredients()
		{
			this._interactionManager.ObjectTakeItem();
			foreach (var cell in this._requireStorage.Cells)
			{
				_backpack.Remove(cell.Thing.Uid, cell.Quantity);
			}
			var cells = this._offerStorage.Cells.Where(c => c != null && c.Thing != null).ToArray();
			var data = new InventoryObserver.Data
			{
				Cells = cells,
				OnSpaceEnough = CloseWithTake,
				Placement = "Interaction." + _interactionManager.CurrentObject.Uid
			};
			this._addItemGroup.Fire(data);
			// Emptying the required map leaves Refresh with zero rows if it runs again.
			this._require.Clear();
			_onBack.Fire();
		}
		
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

		private void CloseWindow()
		{
			this._onBack.Fire();
			this._stateChange.Fire(ScreenState.None);
		}
	}
}
