/*
 * Fills an item description view for a clicked description object and keeps it current while a
 * level is loaded. Show takes the item from an upgradable result or recipe slot on the object, or
 * from the selection manager's cell when a cell is selected and the object has neither slot. It
 * maps the item's kind to a layout type, passes it to the view's Init and binds the returned view
 * back to the object for positioning. Selection changes refresh the last view shown, and unloading
 * the level removes both subscriptions.
 */
using Acme.Actions.Enums;
using Containers.Models;
using Things.Enums;
using Things.Models;
using UnityEngine;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using LoadLevelManager.Signals;
using Survival.Controllers;
using Survival.Widgets;
using Zenject;

namespace InteractableDescription.Managers
{
	public class ItemDescriptionManager : BaseDescriptionManager
	{
		private readonly SelectionManager _selectionManager;
		private readonly UnloadLevel _unloadLevel;

		/// <summary>
		/// Holds the last view passed to Show; Refresh uses it, so nothing is refreshed until Show
		/// has run once.
		/// </summary>
		private ItemDescriptionView _view;

		public ItemDescriptionManager(
			SelectionManager selectionManager,
			UnloadLevel unloadLevel
		)
		{
			_selectionManager = selectionManager;
			_unloadLevel = unloadLevel;

			_selectionManager.Listen(Refresh);

			// Dispose also unsubscribes itself, so this instance reacts to only one level unload.
			_unloadLevel.Listen(Dispose);
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.Item;

		public override DescriptionType TypeDescription => DescriptionType.Item;

		private void Dispose()
		{
			_selectionManager.Unlisten(Refresh);
			_unloadLevel.Unlisten(Dispose);
		}

		public override void Show(
			BaseObjectDescription obj,
			BaseDescription description
		)
		{
			try
			{
				_view = (ItemDescriptionView) description;

				Cell selected = _selectionManager.Selected;

				bool isFast = false;

				Item item;

				// With no selected cell the item must come from a slot component; an object with
				// neither slot shows nothing.
				if (selected == null)
				{
					UIUpgradableResultSlot result = obj
						.GetComponent<UIUpgradableResultSlot>();

					if (result == null)
					{
						UIRecipeUpgradableSlot recipe = obj
							.GetComponent<UIRecipeUpgradableSlot>();

						if (recipe == null)
						{
							return;
						}

						item = recipe.GetItem();
					}
					else
					{
						item = result.GetItem();
					}
				}
				else
				{
					UIUpgradableResultSlot result = obj.GetComponent<UIUpgradableResultSlot>();
					UIRecipeUpgradableSlot recipe = obj.GetComponent<UIRecipeUpgradableSlot>();

					if (result == null && recipe == null)
					{
						item = selected.Thing;
					}
					else
					{
						// When the object has both slot types, the recipe slot wins.
						item = recipe == null ? result.GetItem() : recipe.GetItem();
					}

					// isFast is true only when a cell is selected and the object has no slot, that
					// is, when the item came from the selection.
					isFast = result == null && recipe == null;
				}

				// Any kind outside the four groups below keeps the plain Item layout.
				ItemDescriptionType type = ItemDescriptionType.Item;

				switch (item.Kind)
				{
					case ThingClass.Food:
					case ThingClass.Consumable:
					case ThingClass.Water:
						type = ItemDescriptionType.Food;
						break;

					case ThingClass.Tools:
					case ThingClass.Weapon:
						type = ItemDescriptionType.Tools;
						break;

					case ThingClass.Build:
						type = ItemDescriptionType.Station;
						break;

					case ThingClass.Hat:
					case ThingClass.Cape:
					case ThingClass.Pants:
					case ThingClass.Boots:
						type = ItemDescriptionType.Cloth;
						break;
				}

				BaseDescription view = _view.Init(
					type,
					item.Uid.Uid,
					item.Icon,
					(RectTransform) obj.transform,
					isFast
				);

				// A null result from Init leaves the object unbound and shows nothing.
				if (view == null)
				{
					return;
				}

				obj.Init(view.transform, view.Draw);
			}
			catch (System.NullReferenceException e)
			{
				// A null anywhere above, such as a missing view, a cell with no Thing or an item
				// whose Uid is null, is logged here instead of thrown, and the object gets no
				// description.
				Debug.LogErrorFormat("[{0}] Null in Show: {1}", GetType(), e.Message);
			}
		}

		private void Refresh()
		{
			// Unity's overloaded bool check also skips a view whose object has been destroyed.
			if (_view)
			{
				_view.Refresh();
			}
		}
	}
}
