/*
 * Answers two Zenject signals that check whether the player has enough of something. For items, it
 * compares each ingredient with the container's count. If nothing is short, it runs OnEnough at
 * once. Otherwise it opens the purchase window with the shortfall and its cost, and both paying
 * coins and watching a video put the missing items into the container and then run OnEnough. For
 * status, OnEnough runs only when Hunger and Thirst both reach the requested values. Initialize
 * subscribes both handlers and Dispose unsubscribes them.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Dublons.Signals;
using ItemsPurchase.Signals01;
using Survival.Scales.Interfaces;
using Survival.Windows;
using Things.Models;
using Zenject;

namespace ItemsPurchase
{
	public class ItemsPurchaseManager : IInitializable, IDisposable
	{
		/// <summary>
		/// An item request. OnEnough runs once every ingredient is held, and Placement is passed
		/// along with the coin charge.
		/// </summary>
		public class IngredientData
		{
			public Ingredient[] Ingredients;
			public Action OnEnough;
			public string Placement;
		}

		/// <summary>
		/// A status request. HValue is checked against Hunger and TValue against Thirst.
		/// </summary>
		public class StatusData
		{
			public int HValue;
			public int TValue;
			public Action OnEnough;
			public string Placement;
		}

		public class Transitions
		{
			public readonly OpenSignal<ItemsPurchaseWithVideoManager, ItemsPurchaseWithVideoManager.Data> Purchase;

			public Transitions(WindowsController windows)
			{
				Purchase = windows.Window<ItemsPurchaseWithVideoManager, ItemsPurchaseWithVideoManager.Data>();
			}
		}

		private readonly StackContainer _container;
		private readonly TryRemoveItems01 _tryRemoveItems;
		private readonly TryRemoveStatus01 _tryRemoveStatus;
		private readonly ICharacteristicManager _characteristics;
		private readonly DublonSignals _dublonSignals;
		private readonly Transitions _transitions;

		public ItemsPurchaseManager(StackContainer container, TryRemoveItems01 tryRemoveItems, TryRemoveStatus01 tryRemoveStatus,
			ICharacteristicManager characteristics, DublonSignals dublonSignals, Transitions transitions)
		{
			_container = container;
			_tryRemoveItems = tryRemoveItems;
			_tryRemoveStatus = tryRemoveStatus;
			_characteristics = characteristics;
			_dublonSignals = dublonSignals;
			_transitions = transitions;
		}

		public void Initialize()
		{
			_tryRemoveItems.Listen(OnTryRemoveItems);
			_tryRemoveStatus.Listen(OnTryRemoveStatus);
		}

		public void Dispose()
		{
			_tryRemoveItems.Unlisten(OnTryRemoveItems);
			_tryRemoveStatus.Unlisten(OnTryRemoveStatus);
		}

		private void OnTryRemoveItems(IngredientData data)
		{
			// Each short ingredient becomes a new entry holding only the missing amount. For
			// example, needing 5 while holding 2 gives 3.
			var missing = data.Ingredients.Where(i => _container.Count(i.Thing) < i.Amount)
				.Select(i => new Ingredient {Thing = i.Thing, Item = i.Item, Amount = i.Amount - _container.Count(i.Thing)})
				.ToList();
			if (missing.Count == 0)
			{
				data.OnEnough?.Invoke();
				return;
			}

			// An ingredient with no Item counts at price 1. For example, 3 missing at price 4 plus
			// 2 with no Item costs 14.
			var cost = missing.Sum(i => i.Amount * (i.Item == null ? 1 : i.Item.Price));
			// The same action backs both the coin and the video path: it puts every missing amount
			// into the container, then runs OnEnough.
			Action buy = () =>
			{
				foreach (var ingredient in missing)
				{
					_container.Put(ingredient.Thing, ingredient.Amount);
				}

				data.OnEnough?.Invoke();
			};
			_transitions.Purchase.Fire(new ItemsPurchaseWithVideoManager.Data
			{
				Cost = cost,
				Items = missing,
				OnCoins = () => _dublonSignals.DublonSubtract.Fire(cost, buy, null, data.Placement),
				OnVideo = () => CytarenSdk.PlayVideo(buy)
			});
		}

		private void OnTryRemoveStatus(StatusData data)
		{
			// If either value is short, nothing happens: OnEnough is not called and no window
			// opens.
			if (_characteristics.GetCharacteristic("Hunger").Value >= data.HValue &&
				_characteristics.GetCharacteristic("Thirst").Value >= data.TValue)
			{
				data.OnEnough?.Invoke();
			}
		}
	}
}
