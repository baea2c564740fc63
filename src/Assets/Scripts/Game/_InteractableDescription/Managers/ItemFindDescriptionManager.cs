/*
 * Shows the item description view in its find layout for any description object, using the
 * object's own name and icon rather than an item from a slot or selection. The view's Init returns
 * the configured description, which is then bound back to the object for positioning; a null
 * result is logged and nothing is bound. The only subscription is to level unload, and it removes
 * itself.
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
	public class ItemFindDescriptionManager : BaseDescriptionManager
	{
		private readonly UnloadLevel _unloadLevel;

		private ItemDescriptionView _view;

		public ItemFindDescriptionManager(
			UnloadLevel unloadLevel
		)
		{
			_unloadLevel = unloadLevel;

			_unloadLevel.Listen(Dispose);
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.ItemFind;

		public override DescriptionType TypeDescription => DescriptionType.Item;

		private void Dispose()
		{
			_unloadLevel.Unlisten(Dispose);
		}

		public override void Show(
			BaseObjectDescription obj,
			BaseDescription description
		)
		{
			_view = (ItemDescriptionView) description;
			ItemDescriptionType type = ItemDescriptionType.ItemFind;
			// The last argument is always false here, unlike the selection path in the item
			// manager.
			BaseDescription view = _view.Init(type, obj.Name, obj.Icon, (RectTransform) obj.transform, false);

			if (view == null)
			{
				Debug.LogError("No Description for " + obj.Name);
				return;
			}

			obj.Init(view.transform, view.Draw);
		}
	}
}
