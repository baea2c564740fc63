/*
 * Runs the loot panel for a dropped container, letting the player move items out of it into their
 * own storage. Attach takes the current container from the container manager and binds its
 * ItemsToDrop storage to the view and the selection. Listen then wires the take-all, double and
 * inventory callbacks, so Attach must run first because both read _current. Taking everything goes
 * through AddItemGroup, whose callbacks call CloseWindow. CloseWindow removes the container, fires
 * statistics, navigates back and destroys the container; Unlisten also calls it once no cell still
 * holds a thing.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using DropContainers01;
using Installers;
using Other.UISupport;
using Publishing;
using ReanimationContainers.Controllers;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;
using System;
using System.Linq;
using Things.Models;
using Zenject;

namespace Survival.Windows.Panels
{
	public class DropContainerManager : IBackpack
	{
		public class Transitions
		{
			public readonly OnBack Back;

			public Transitions(WindowsController window, OnBack onBack)
			{
				Back = onBack;
			}
		}

		private readonly UIDropContainerPanel _view;

		private readonly DropContainers01.DropContainerManager _containerManager;

		private readonly RemoveDropContainer _removeDropContainer;

		private readonly LocalizationManager _localization;

		private readonly Transitions _transitions;

		private readonly DublonSignals _dublonSignals;

		private readonly StatisticsInc _statisticsInc;

		private readonly ScreenStateChange _stateChange;

		private readonly AdvertiseShow _advertise;

		private readonly AddItemGroup _addItemGroup;

		private readonly UIDragItem _dragItem;

		private readonly SelectionManager _selection;

		private readonly Items _items;

		private DropContainers01.Models.Container _current;

		private bool _isWindowOpened = false;

		public string Uid => "DropContainer";

		public DropContainerManager(UIDropContainerPanel view, DropContainers01.DropContainerManager containerManager, LocalizationManager localization, StatisticsInc statisticsInc, ScreenStateChange stateChange, RemoveDropContainer removeDropContainer, AdvertiseShow advertise, AddItemGroup addItemGroup, Transitions transitions, DublonSignals dublonSignals, UIDragItem dragItem, SelectionManager selection, Items items)
		{
			_view = view;
			_containerManager = containerManager;
			_localization = localization;
			_statisticsInc = statisticsInc;
			_transitions = transitions;
			_dublonSignals = dublonSignals;
			_stateChange = stateChange;
			_removeDropContainer = removeDropContainer;
			_advertise = advertise;
			_addItemGroup = addItemGroup;
			_dragItem = dragItem;
			_selection = selection;
			_items = items;
		}

		public void Attach(UnityEngine.Transform parent)
		{
			_view.Attach(parent);
			_current = _containerManager.Current;
			_view.Set(_current.ItemsToDrop);
			_selection.Register(_current.ItemsToDrop);
			// The video button appears only for non-Event containers that have not been doubled
			// yet, and OnCompleteVideo hides it after doubling.
			_view.ShowVideoButton(_current.TypeDropContainers != TypeDropContainers.Event && _current.IsDoubled == false);
			Refresh();
			_isWindowOpened = true;
		}

		private void Refresh()
		{
			_view.Refresh();
			_view.RefreshDescription(_current.ItemsToDrop);

			// The check runs on the enum member's name text, so any TypeDropContainers value whose
			// name contains "Giftbox" gets -1, and every other type gets 0.
			if ((_current.TypeDropContainers.ToString()).Contains("Giftbox"))
			{
				_view.SetDoubleCost(-1);
			}
			else
			{
				_view.SetDoubleCost(0);
			}
		}

		public void Detach() =>
			_view.Detach();

		public void Listen()
		{
			_selection.Listen(Refresh);
			_selection.Filter(Filter);

			// The title's localization key is the container name with an "Enemy." prefix.
			var name = _localization.Get($"Enemy.{_current.Name}");

			// Take-all always passes a coefficient of 1, and OnTakeAll never reads it.
			_view.Listen(
				name,
				UISupport.GetSprite(_current.Icon),
				() => OnTakeAll(1),
				OnDouble,
				OnInventoryClick,
				OnInventoryDrag,
				_dragItem,
				string.Empty,
				string.Empty);

			// Starts the panel with nothing selected, after Refresh and Filter are hooked to the
			// selection.
			_selection.Deselect();
		}

		private void OnInventoryClick(int index, IStorage storage) =>
			_selection.OnClick(index, storage);

		private void OnInventoryDrag(int index, IStorage storage) =>
			_selection.OnDrag(index, storage);

		public void Unlisten()
		{
			_selection.Unlisten(Refresh);
			_selection.Unfilter(Filter);
			_selection.Deselect();
			_view.Unlisten();

			// Any occupied cell returns early and leaves the container in place, so only an
			// emptied container is closed and destroyed here.
			foreach (var cell in _current.ItemsToDrop.Cells)
			{
				if (cell.Thing != null)
				{
					return;
				}
			}

			CloseWindow();
		}

		/// <summary>
		/// Rejects missing or empty cells and targets inside the drop storage itself. A selection
		/// that comes from another storage passes. A selection that comes from the drop storage
		/// passes only if the target cell at index is empty or holds a thing with the same Uid.
		/// </summary>
		private bool Filter(Cell cell, int index, CellContainer storage)
		{
			if (storage == null || cell == null || cell.Thing == null)
			{
				return false;
			}

			if (storage.Storage == _current.ItemsToDrop)
			{
				return false;
			}

			if (_selection.SelectedContainer.Storage != _current.ItemsToDrop)
			{
				return true;
			}

			var cellOther = storage.Storage.Cells[index];

			return cellOther.Thing == null || cellOther.Thing.Uid == cell.Thing.Uid;
		}

		private void OnTakeAll(int coef)
		{
			// Null and empty cells are left out, so only real loot is handed to AddItemGroup.
			var cells = _current.ItemsToDrop.Cells.Where(c => c != null && c.Thing != null).ToArray();
			// Both OnSpaceEnough and BufferedAction close the window, so either outcome reported
			// by the observer ends the panel.
			var data = new InventoryObserver.Data
			{
				Cells = cells,
				OnSpaceEnough = CloseWindow,
				BufferedAction = CloseWindow,
				Placement = $"DropContainer.{_current.Name}",
			};
			_addItemGroup.Fire(data);
		}

		private void OnDouble()
		{
			CytarenSdk.PlayVideo(WatchVideo);
		}

		private void WatchVideo()
		{
			OnCompleteVideo(Result.Success);
		}

		private void OnCompleteVideo(Result result)
		{
			if (result == Result.Success)
			{
				// After a video callback the view may be gone, and then nothing is changed.
				if (_view == null)
				{
					return;
				}
				_view.ShowVideoButton(false);
				// Each occupied cell gets its own thing and quantity put again. IsDoubled is then
				// set, so the next Attach keeps the video button hidden.
				foreach (var cell in _current.ItemsToDrop.Cells)
				{
					if (cell != null && cell.Thing != null)
					{
						cell.Put(cell.Thing, cell.Quantity);
					}
				}

				_current.IsDoubled = true;
				Refresh();
			}
		}

		/// <summary>
		/// The steps that read _current (the statistics key) run before Destroy, which comes last
		/// so the container is still valid for them.
		/// </summary>
		private void CloseWindow()
		{
			_isWindowOpened = false;
			_removeDropContainer.Fire();
			_statisticsInc.Fire("interface.backpack.exit");
			_statisticsInc.Fire($"player.loot.{_current.Uid}");
			_transitions.Back.Fire();
			_stateChange.Fire(ScreenState.None);
			_containerManager.Destroy(_current);
		}
	}
}
