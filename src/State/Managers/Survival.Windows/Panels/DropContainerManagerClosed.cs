/*
 * Drives the panel for a container that is still closed and offers two ways to break it open. The
 * dublon path takes 5 dublons from the player's save and opens the container at once. The lockpick
 * path asks TryRemoveItems01 to check for one Lockpick, and when there is enough, removes it and
 * opens the container. Opening breaks the current container, fires Back, then opens the backpack
 * window with "DropContainer", the loot panel's Uid. Attach must precede Listen, which reads the
 * container's name and icon.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using DefaultNamespace;
using DropContainers01;
using ItemsPurchase;
using ItemsPurchase.Signals01;
using Other.UISupport;
using ReanimationContainers.Controllers;
using Save.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIPanels;
using Things.Models;

namespace Survival.Windows.Panels
{
	public class DropContainerManagerClosed : IBackpack
	{
		public class Transitions
		{
			public readonly OnBack Back;
			public readonly OpenSignal<BackpackManager, string> Backpack;

			public Transitions(WindowsController windows, OnBack onBack)
			{
				Back = onBack;
				Backpack = windows.Window<BackpackManager, string>();
			}
		}

		private readonly UIDropContainerClosedPanel _view;

		private readonly DropContainers01.DropContainerManager _containerManager;
		private readonly LocalizationManager _localization;
		private readonly StatisticsInc _statisticsInc;
		private readonly Transitions _transitions;
		private readonly AdvertiseShow _advertise;
		private readonly TryRemoveItems01 _tryRemoveItems;
		private readonly RemoveItem _removeItem;
		private readonly Items _items;

		private DropContainers01.Models.Container _current;

		private bool _isEnoughToBreak;
		private bool _isAdvEnable;

		public string Uid => "DropContainerClosed";

		public DropContainerManagerClosed(UIDropContainerClosedPanel view, DropContainers01.DropContainerManager containerManager, LocalizationManager localization, StatisticsInc statisticsInc, Transitions transitions, AdvertiseShow advertise, TryRemoveItems01 tryRemoveItems, RemoveItem removeItem, Items items)
		{
			_view = view;
			_containerManager = containerManager;
			_localization = localization;
			_statisticsInc = statisticsInc;
			_transitions = transitions;
			_advertise = advertise;
			_tryRemoveItems = tryRemoveItems;
			_removeItem = removeItem;
			_items = items;
		}

		public void Attach(UnityEngine.Transform parent)
		{
			_view.Attach(parent);
			_current = _containerManager.Current;
			_isEnoughToBreak = true;
		}

		public void Detach() =>
			_view.Detach();

		public void Listen()
		{
			var name = _localization.Get($"Enemy.{_current.Name}");
			_view.Listen(name, UISupport.GetSprite(_current.Icon), OnBreakVideo, OnBreakAxe);
		}

		public void Unlisten()
		{
			_view.Unlisten();
		}

		private void OnBreakVideo()
		{
			// The statistic fires on every press, even when the player cannot pay.
			_statisticsInc.Fire($"player.break.{_current.Uid}");
			// With fewer than 5 dublons nothing else happens.
			if (PlayerManager.instence.GetPlayerJson().Dublon >= 5)
			{

				PlayerManager.instence.GetPlayerJson().Dublon -= 5;
				WatchVideo();
			}
		}

		/// <summary>
		/// Calls OnOpen with Success directly, without playing any video.
		/// </summary>
		private void WatchVideo()
		{
			OnOpen(Result.Success);
		}
		private void OnBreakAxe()
		{
			// Requests exactly one Lockpick under the "buy.axe.hack" placement. OnOpenForAxe runs
			// only when the player has enough.
			var data = new ItemsPurchaseManager.IngredientData()
			{
				Ingredients = new Ingredient[1]
				{
					new Ingredient()
					{
						Amount = 1,
						Item = _items.Get("Lockpick"),
						Thing = new ThingType("Lockpick")
					},
				},
				Placement = "buy.axe.hack",
				OnEnough = OnOpenForAxe
			};
			_tryRemoveItems.Fire(data);
		}

		private void OnOpenForAxe()
		{
			// The lockpick is removed only in this callback, after the check has passed.
			_removeItem.Fire("Lockpick", 1);
			OnOpen(Result.Success);
		}

		private void OnOpen(Result advertiseResult)
		{
			if (advertiseResult != Result.Success)
			{
				return;
			}
			// The container is broken first. The closed panel is then left through Back, and the
			// backpack window opens on the loot panel.
			_containerManager.Break(_current);
			_transitions.Back.Fire();
			_transitions.Backpack.Fire("DropContainer");
		}
	}
}
