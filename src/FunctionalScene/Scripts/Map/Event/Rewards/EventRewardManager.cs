/*
 * Shows the reward window for a finished map event. Open stores the event looked up by uid, so it
 * has to run before Listen, which reads that event. Listen rolls an amount for each reward item,
 * keeps the results in _rewards and fills the view's slots. The player either takes the rewards
 * straight away or watches a rewarded video that doubles them first. Taking grants every item
 * through AddItem, marks the event finished, saves the player, sends analytics and fires OnBack.
 */
using DefaultNamespace;
using Zenject;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Statistics;
using Acme.Utils;
using Advertising.Enums;
using Containers.Controllers;
using Survival;
using Survival.Controllers;
using Survival.Map.Locations;
using Survival.MapEvents;
using Survival.Signals;
using Statistics.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.Windows;
using Things;
using Things.Models;
using UnityEngine;

namespace Survival.Map
{
	public class EventRewardManager : AbstractWindowManager,IOpen<string>
	{
		private readonly UIRewardView _view;
		private readonly MapEventsManager _eventsManager;
		private readonly PlayerManager _playerManager;
		private readonly AdvertiseShow _advertise;
		private readonly AnalyticsManager _analytics;
		private readonly Items _itemsDb;
		private readonly StackContainer _container;
		private readonly OnBack _onBack;
		private readonly AddItem _addItem;
		
		private EventData _currentEvent;
		/// <summary>
		/// Filled by Listen and read later by OnCompleteVideo and OnTake, so the amounts that are
		/// shown are the amounts that get granted.
		/// </summary>
		private List<Ingredient> _rewards = new List<Ingredient>();
		
		public EventRewardManager(UIRewardView view, MapEventsManager eventsManager,
			PlayerManager playerManager, AdvertiseShow advertise, AnalyticsManager analytics, 
			Items itemsDB, StackContainer container,OnBack onBack, AddItem addItem)
			: base(view)
		{
			_eventsManager = eventsManager;
			_playerManager = playerManager;
			_advertise = advertise;
			_analytics = analytics;
			_itemsDb = itemsDB;
			_container = container;
			_onBack = onBack;
			_view = view;
			_addItem = addItem;
		}

		public override void Show()
		{
			base.Show();
			// The double button is only active when a rewarded video is ready at the moment the
			// window is shown.
			_view.SetDoubleButtonActive(_advertise.IsVideoReady());
		}
		
		public override void Listen()
		{
			// Cleared on every Listen so that reopening the window does not keep the rewards of an
			// earlier event.
			_rewards.Clear();
			var index = 0;
			
			foreach (var key in _currentEvent.Rewards)
			{
				var value = _itemsDb.Get(key);
				// The rolled amount gets 1 added and is then capped at the item's stack size. For
				// example, a roll of 3 with StackSize 2 gives min(4, 2) = 2.
				var amount = 1 + _eventsManager.GetRandomAmount();
				amount = Mathf.Min(amount, value.StackSize);
				
				_rewards.Add(new Ingredient
				{
					Thing = new ThingType(key),
					Item = value,
					Amount = amount
				});

				// Slot indexes follow the order of the event's Rewards list, starting at 0.
				_view.SetReward(index++, value.Icon, amount.ToString());
			}
			
			_view.Listen(OnTake, OnDouble);
			_view.SetDublon(_playerManager.GetPlayerJson().Dublon);
		}
		
		public override void Unlisten()
		{
			_view.Unlisten();
		}
		
		private void OnDouble()
		{
			_advertise.ShowVideo("islands", OnCompleteVideo);
		}
		
		private void OnCompleteVideo(Result result)
		{
			// Any result other than Finished leaves the amounts unchanged, grants nothing and
			// keeps the window open.
			if (result != Result.Finished)
			{
				return;
			}
			
			var index = 0;
			
			foreach (var reward in _rewards)
			{
				// The doubled amount is capped at the stack size again. For example, 3 with
				// StackSize 5 gives min(6, 5) = 5.
				reward.Amount = Mathf.Min(reward.Amount * 2, reward.Item.StackSize);
				_view.SetReward(index++, reward.Item.Icon, reward.Amount.ToString());
			}
			
			_analytics.Event("map.islands.double");
			// Taking happens after doubling, so the doubled amounts are the ones granted.
			OnTake();
		}
		
		private void OnTake()
		{
			foreach (var reward in _rewards)
			{
				_addItem.Fire(reward.Thing.Uid, reward.Amount);
			}

			// The event is finished only after its items are granted, and Save then stores both
			// changes.
			_eventsManager.FinishEvent(_currentEvent.Uid);
			_playerManager.Save();

			var parameters = new Dictionary<string, object>
			{
				{ "name", _currentEvent.Uid }
			};

			_analytics.Event("map.islands.done",parameters);
			_onBack.Fire();
		}

		public void Open(string value)
		{
			_currentEvent = _eventsManager.GetEvent(value);
		}
	}
}
