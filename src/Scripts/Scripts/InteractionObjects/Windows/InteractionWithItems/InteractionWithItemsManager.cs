/*
 * Lets the player satisfy an NPC's item request by dragging items into a fixed-size container.
 * Attach sizes the container to the number of requested item kinds and shows it. Listen registers
 * the container with the selection manager, and Unlisten unregisters it in reverse order. After
 * each drag, a full container whose items meet every requested count completes the trade: extra
 * quantities go back to the player and the container is cleared. A full container that falls short
 * opens the NoHaveItem window with the request.
 */
using System.Text;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem;
using Survival;
using Survival.Controllers;
using Survival.Signals;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using Acme.Gui.Controllers;
using System.Collections.Generic;
using System.Linq;
using Acme.Localization.Controllers;
using InteractionObjects.Model;

namespace InteractionObjects.Windows.InteractionWithItems
{
	public class InteractionWithItemsManager : IBackpack, IPanel
	{
		private readonly UIInteractionWithItem _view;
		private readonly SelectionManager _selection;
		private readonly InteractionManager _interactionManager;
		private readonly LocalizationManager _localization;
		private readonly OnBack _onBack;
		private readonly Transitions _transitions;
		private readonly ContainersFactory _containersFactory;
		private readonly AddItemInsensibly _addItemInsensibly;
		private readonly Items _itemsDb;
		private readonly UIDragItem _dragItem;
		private IStorage _storage;
		private StackContainer _container;
		/// <summary>
		/// Requested item uid to count, re-read from InteractionManager on every Refresh.
		/// </summary>
		private Dictionary<string, int> _needItems;

		public string Uid
		{
			get { return "NpcBackpack"; }
		} 

		public InteractionWithItemsManager(UIInteractionWithItem view, UIDragItem dragItem, SelectionManager selection,
			InteractionManager interactionManager, LocalizationManager localization, OnBack onBack,
			Transitions transitions, ContainersFactory containersFactory, AddItemInsensibly addItemInsensibly,
			Items itemsDb)
		{
			this._view = view;
			this._selection = selection;
			this._interactionManager = interactionManager;
			this._localization = localization;
			this._onBack = onBack;
			this._transitions = transitions;
			this._containersFactory = containersFactory;
			this._addItemInsensibly = addItemInsensibly;
			this._itemsDb = itemsDb;
			_dragItem = dragItem;
		}

		public void Attach(Transform parent)
		{
			this._view.Attach(parent);
			this._needItems = this._interactionManager.Items;
			// One cell per requested item kind, so requesting wood and stone gives a 2-cell
			// container.
			this._storage = CreateContainer(_needItems.Count, _interactionManager.CurrentObject.Uid);
			this._view.SetInventory(this._storage);
		}
		
		private IStorage CreateContainer(int size, string uid)
		{
			var settings = new Storage.Settings
			{
				Size = size,
				Uid = "NpcBackpack_" + uid,
				Resizable = false
			};
			this._container = this._containersFactory.Stack(settings);
			return this._container.Storage;
		}

		public void Detach()
		{
			this._view.Detach();
		}

		public void Listen()
		{
			// Registration comes before the refresh calls, so the selection manager knows this
			// storage when it refreshes.
			this._selection.Register(this._storage);
			this._selection.Listen(Refresh);
			this._view.Listen(OnInventoryClick, OnInventoryDrag, _dragItem);
			this._selection.Refresh();
			Refresh();
		}

		public void Unlisten()
		{
			this._selection.Unlisten(Refresh);
			this._selection.Unregister(this._storage);
			this._view.Unlisten();
		}

		private void OnInventoryClick(int index, IStorage storage)
		{
			this._selection.OnClick(index, storage);
		}

		/// <summary>
		/// The drag is applied first, so the checks below see the container's updated contents.
		/// </summary>
		private void OnInventoryDrag(int index, IStorage storage)
		{
			this._selection.OnDrag(index, storage);
			if (CheckItems(storage))
			{
				this._interactionManager.ObjectTakeItem();
				ReturnExcessItems(storage);
				storage.Clear(false);
				this._onBack.Fire();
			}
			else if (CheckAllNotEmpty(storage))
			{
				this._transitions.NoHaveItem.Fire(this._needItems);
			}
		}

		/// <summary>
		/// Returns anything above the requested count. If 3 wood are needed and the cell holds 5, 2
		/// are added back. CheckItems has already ensured each cell's uid is a requested key.
		/// </summary>
		private void ReturnExcessItems(IStorage storage)
		{
			foreach (var cell in storage.Cells)
			{
				var need = this._needItems[cell.Thing.Uid.Uid];
				if (cell.Quantity > need)
				{
					this._addItemInsensibly.Fire(cell.Thing.Uid.Uid, cell.Quantity - need);
				}
			}
		}

		private bool CheckAllNotEmpty(IStorage storage)
		{
			for (var i = 0; i < storage.Cells.Length; i++)
			{
				if (storage.Cells[i] == null || storage.Cells[i].Thing == null)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Any empty cell fails the check. Otherwise cell contents are gathered into a map, and
		/// each requested uid must be present with at least its count. Two cells with the same uid
		/// would make Add throw.
		/// </summary>
		private bool CheckItems(IStorage storage)
		{
			var items = new Dictionary<string, int>();
			for (var i = 0; i < storage.Cells.Length; i++)
			{
				if (storage.Cells[i] == null || storage.Cells[i].Thing == null)
				{
					return false;
				}
				items.Add(storage.Cells[i].Thing.Uid.Uid, storage.Cells[i].Quantity);
			}
			foreach (var item in this._needItems)
			{
				int count = 0;
				if (!items.TryGetValue(item.Key, out count))
				{
					Debug.Log("в сторадже нету " + item.Key);
					return false;
				}
				Debug.Log("в ячейке " + count);
				if (count < item.Value)
				{
					Debug.Log("слишком мало " + count + "<" + item.Value);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Builds the header text as name, a space, the localized WantItem string and a newline. It
		/// also fills parallel arrays of item, count and localized name in request-map order.
		/// </summary>
		private void Refresh()
		{
			string name = _localization.Get(this._interactionManager.CurrentObject.Uid, "Name");
			this._needItems = this._interactionManager.Items;
			var text = new StringBuilder();
			text.Append(name).Append(" ").Append(_localization.Get("Npc","WantItem")).Append("\n");
			var items = new Item[this._needItems.Count];
			var count = new int[this._needItems.Count];
			string[] names = new string[this._needItems.Count];
			int i = 0;
			foreach (var item in this._needItems)
			{
				items[i] = this._itemsDb.Get(item.Key);
				count[i] = item.Value;
				names[i] = _localization.Get(item.Key, "Name");
				i++;
			}
			this._view.SetItems(items, count, names);
			this._view.Refresh(name, text.ToString(), this._storage);
			this._view.Refresh();
		}

		/// <summary>
		/// Holds the open signal for the NoHaveItem window, built from the WindowsController.
		/// </summary>
		public class Transitions
		{
			public readonly OpenSignal<NoHaveItemManager, Dictionary<string, int>> NoHaveItem;
			

			public Transitions(WindowsController window)
			{
				NoHaveItem = window.Window<NoHaveItemManager, Dictionary<string, int>>();
			}
		}
	}
}
