/*
 * Links the belt cell container to its HUD panel. While listening, it refreshes the view on
 * storage changes and turns cell presses into a selection. The constructor subscribes to swimming,
 * building-reset, hide-belt and unload signals; hiding the belt calls Unlisten and showing it
 * calls Listen, and unload drops all four. An item passed to OnBelt(Item) is remembered and
 * selected on the next Listen that happens while not swimming. Select deselects the belt, selects
 * a cell, and fires FindConstructionPlace when that cell holds a Build thing.
 */
namespace Survival.Windows.Panels
{
	using Acme.Gui.Interfaces;
	using Construct.Model;
	using Containers.Controllers;
	using Containers.Models;
	using Survival.Signals;
	using LoadLevelManager.Signals;
	using Things.Models;
	using Weapon.Models;
	using UnityEngine;
	using Things.Enums;
	using Survival.Views.Panels;

	public class HudBeltManager : IHud, IPanel
	{
		private readonly UIHudBeltPanel _view;

		private readonly CellContainer _belt;

		private readonly HideBeltBar _onHideBeltBar;
		private readonly Swimming _onSwimming;
		private readonly ResetBuilding _onResetBuilding;
		private readonly FindConstructionPlace _findConstructionPlace;
		private readonly UnloadLevel _unloadLevel;
		private bool _isSwim;
		/// <summary>
		/// Index of the selected cell, with -1 meaning none; it starts at 0.
		/// </summary>
		private int _itemSelected = 0;

		private bool _initialized;

		private Item _needSelect;
		/// <summary>
		/// Makes Listen and Unlisten idempotent, so repeated hide-belt signals or outside calls
		/// never double-subscribe.
		/// </summary>
		private bool _listen;

		public HudBeltManager(
			UIHudBeltPanel view,
			CellContainer belt, 
			HideBeltBar onHideBeltBar,
			Swimming onSwimming, 
			ResetBuilding onResetBuilding, 
			FindConstructionPlace findConstructionPlace,
			UnloadLevel unloadLevel)
		{
			_view = view;
			_belt = belt;
			_onHideBeltBar = onHideBeltBar;
			_onSwimming = onSwimming;
			_onResetBuilding = onResetBuilding;
			_findConstructionPlace = findConstructionPlace;
			_unloadLevel = unloadLevel;
			_view.Initialize(_belt.Storage);
			
			_onSwimming.Listen(OnSwim);
			_onResetBuilding.Listen(Refresh);
			_onHideBeltBar.Listen(OnHideBeltBar);
			_unloadLevel.Listen(OnUnloadLevel);
		}

		public string Uid => "Belt";

		private void OnUnloadLevel()
		{
			_onHideBeltBar.Unlisten(OnHideBeltBar);
			_unloadLevel.Unlisten(OnUnloadLevel);
			_onResetBuilding.Unlisten(Refresh);
			_onSwimming.Unlisten(OnSwim);
		}

		private void OnSwim(bool cond)
		{
			_isSwim = cond;
		}

		public void Attach(Transform parent)
		{
			_view.Attach(parent);
		}

		public void Detach()
		{
			_view.Detach();
		}

		public void Listen()
		{
			if (_listen)
			{
				return;
			}
			
			_listen = true;
			
			_belt.Storage.Listen(Refresh);
			_view.Listen(OnBelt);

			// While swimming, the subscriptions are made but the bar is not shown and no selection
			// is restored.
			if (_isSwim)
			{
				return;
			}

			_view.OnHideBeltBar(false);

			// A pending item from OnBelt(Item) takes precedence and is cleared once used;
			// ItemIndexOf gives -1 if the item is not on the belt.
			if (_needSelect == null)
			{
				OnBelt(_itemSelected);
			}
			else
			{
				OnBelt(ItemIndexOf(_needSelect));
				_needSelect = null;
			}

			Refresh();
		}

		public void Unlisten()
		{
			if (!_listen)
			{
				return;
			}

			_listen = false;

			_belt.Storage.Unlisten(Refresh);
			_view.Unlisten();
		}

		private void OnHideBeltBar(bool obj)
		{
			if (obj)
			{
				Unlisten();
			}
			else
			{
				Listen();
			}
			
			_view.OnHideBeltBar(obj);
		}

		private void Refresh()
		{
			_view.Refresh();
		}

		private void OnBelt(int index)
		{
			// Pressing an empty cell selects it if nothing is selected or the current cell holds a
			// Build thing. It is ignored if the current cell holds anything else, for example a
			// tool in cell 1 when cell 3 is pressed. If the current cell is empty, the first
			// occupied cell is selected instead.
			if (index != -1 && _belt.Storage.Cells[index].Thing == null)
			{
				if (_itemSelected == -1)
				{
					Select(index);
					return;
				}
			
				var cell = _belt.Storage.Cells[_itemSelected];
				if (cell.Thing != null)
				{
				
					if (cell.Thing.Kind != ThingClass.Build)
					{
						Debug.Log($"[HudBeltManager] OnBelt");
						return;
					}
					
					Select(index);
				}
				else
				{
					var items = 0;

					// Scans from index 0; if every cell is empty, nothing is selected and
					// _itemSelected is unchanged.
					foreach (var cellll in _belt.Storage.Cells)
					{
						if (cellll.Thing != null)
						{
							_itemSelected = items;
							Select(items);
							return;
						}
						items++;
					}
				}
			}
			else
			{
				// Reached for -1 or an occupied cell; the index is recorded before selecting.
				_itemSelected = index;
				Select(index);
			}
		}

		private void Select(int index)
		{
			index = 0;
			
			_belt.Deselect();
			_belt.Select(index);

			if (index == -1)
			{
				return;
			}

			var item = _belt.Storage.Cells[index].Thing;
			
			if (item == null)
			{
				return;
			}

			if (item.Kind == ThingClass.Build)
			{
				_findConstructionPlace.Fire(item.Uid.Uid);
			}
		}

		public string GetSelectedItem()
		{
			// Bounds guard, so a stale or -1 index yields an empty string rather than an
			// exception.
			if (_itemSelected == -1 || _itemSelected >= _belt.Storage.Cells.Length)
			{
				return string.Empty;
			}

			var item = _belt.Storage.Cells[_itemSelected].Thing;

			if (item == null)
			{
				return string.Empty;
			}

			return item.Uid.Uid;
		}

		public void PressSelected()
		{
			if (_itemSelected == -1)
			{
				return;
			}

			_view.PressCellButton(_itemSelected);
		}

		public bool PressOnItem(string item)
		{
			return _view.PressCellButton(item);
		}

		public WeaponModel PressCellWeapon()
		{
			return _view.PressCellWeapon();
		}

		public void OnBelt(Item item)
		{
			if (item == null)
			{
				return;
			}

			// An item is not queued when the belt is full and does not already hold it.
			if (!_belt.Contains(item.Uid) && _belt.Full())
			{
				return;
			}
			
			_needSelect = item;
		}

		private int ItemIndexOf(Item item)
		{
			for (var i = 0; i < _belt.Storage.Cells.Length; i++)
			{
				// Compares by reference, so only the same Item instance matches.
				if (_belt.Storage.Cells[i].Thing == item)
				{
					return i;
				}
			}

			return -1;
		}
	}
}
