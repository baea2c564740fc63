/*
 * Drives the status storage window for the current station, which is a food store, a water store
 * or a canopy, each tied to one player status. Attach captures the station from StationManager, so
 * it must run before Listen, whose Show reads it. Show fills the status line and, below the last
 * upgrade, the next upgrade's gain and cost. The upgrade button goes through the item purchase
 * signal, whose OnEnough callback checks stock, spends ingredients, raises the stored level and
 * redraws. The video button restores health after a finished ad.
 */
using System;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers.Controllers;
using DefaultNamespace;
using ItemsPurchase;
using ItemsPurchase.Signals01;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIPanels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
	public class StatusStorageManager : IBackpack, IPanel
	{
		public string Uid => "StatusStorage";
		
		private readonly UIStatusStoragePanel _view;
		private readonly StationManager _stationManager;
		private readonly HealthRegenerationSettings _healthRegenerationSettings;
		private readonly AdvertiseShow _advertise;
		private readonly AnalyticsManager _analytics;
		private readonly TryRemoveItems01 _removeItems;
		private readonly Statistics.Signals.StatisticsAdd _statisticsAdd;
		private readonly Transitions _transitions;
		private readonly LocalizationManager _localization;
		private readonly Items _items;
		private readonly StackContainer _container;
		private readonly PlayerStatus _playerStatus;
		private readonly Scales.Interfaces.ICharacteristicManager _characteristicsManager;

		/// <summary>
		/// Taken from StationManager.Current on each Attach; every other method reads it.
		/// </summary>
		private StationInstance _instance;
		/// <summary>
		/// Stored level as read by the last Show; the upgrade cost and stock checks index Upgrades
		/// with it, so Show must run before OnUpgrade.
		/// </summary>
		private int _currentLevel;
		/// <summary>
		/// Status name picked per station in Show; LevelUp uses it to choose between regeneration
		/// and a max limit raise.
		/// </summary>
		private string _currentStatus;
		
		public StatusStorageManager(UIStatusStoragePanel view, Transitions transitions,
			LocalizationManager localization, Items items, StackContainer container, 
			PlayerStatus playerStatus, StationManager stationManager, 
			HealthRegenerationSettings healthRegenerationSettings, AdvertiseShow advertise, 
			AnalyticsManager analytics, TryRemoveItems01 removeItems, 
			Statistics.Signals.StatisticsAdd statisticsAdd, Scales.Interfaces.ICharacteristicManager characteristicsManager)
		{
			_view = view;
			_stationManager = stationManager;
			_healthRegenerationSettings = healthRegenerationSettings;
			_advertise = advertise;
			_analytics = analytics;
			_removeItems = removeItems;
			_statisticsAdd = statisticsAdd;
			_transitions = transitions;
			_localization = localization;
			_items = items;
			_container = container;
			_playerStatus = playerStatus;
			_characteristicsManager = characteristicsManager;
		}
		
		public void Attach(Transform parent)
		{
			_view.Attach(parent);
			_instance = _stationManager.Current;
		}
		
		public void Detach()
		{
			_view.Detach();
		}
		
		public void Listen()
		{
			_view.Listen(OnUpgrade, OnVideoHealth);
			Show();
		}
		
		private void OnVideoHealth()
		{
			_advertise.ShowVideo("restoring", OnVideoHealthCompleted, "health");
		}
		
		/// <summary>
		/// Any result other than Finished grants nothing.
		/// </summary>
		private void OnVideoHealthCompleted(Result result)
		{
			if (result != Result.Finished)
			{
				return;
			}
			
			// Applies an up change to Health that carries the current regeneration value, then
			// records the restore in analytics and adds one to the Canopy.Cure statistic.
			var data = _playerStatus.Health;
			var changesData = new Scales.ChangesData(Scales.DataBase.EffectType.up, int.MaxValue, data.Regenerate);
			_characteristicsManager.Change("Health", changesData);
			var analyticsEvent = new System.Collections.Generic.Dictionary<string, object>
			{
				{"restoretype", data.Uid}
			};
			_analytics.Event("player.status.restore", analyticsEvent);
			
			_statisticsAdd.Fire("Canopy.Cure", 1);
			
			// Redraws so the status value and the video button reflect the restored health.
			Show();
		}
		
		public void Unlisten()
		{
			_view.Unlisten();
		}
		
		private void Show()
		{
			// Reads the station's Level entry, and First throws if that entry is missing; the
			// level is zero-based, hence the plus one when it is displayed.
			_currentLevel = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;
			var title = _localization.Get(_instance.Name + ".Name").ToUpper();
			var level = string.Format(_localization.Get("Crafting.Level"), _currentLevel + 1);
			var content = _localization.Get(_instance.Name + ".Description");
			var icon = _items.Get(_instance.Name).Icon;

			_view.Show(title, level, content, icon);

			// Only these three names set the status and swap the icon to the status's own; any
			// other name keeps the previous status and the station icon.
			switch (_instance.Name)
			{
				case "FoodStorage" :
					_currentStatus = "Hunger";
					icon = "canned";
					break;
				case "WaterStorage" :
					_currentStatus = "Thirst";
					icon = "bottle_02";
					break;
				case "Canopy" :
					_currentStatus = "Health";
					icon = "heart_icon_01";
					break;
			}
			
			var description = _localization.Get("StatusStorage." + _currentStatus);
			var status = _playerStatus.GetStatus(_currentStatus);
			var content1 = $"{status.Value}/{status.Maximum}";
			var healthPercent = _playerStatus.Health.Value;
			healthPercent /= _playerStatus.Health.Maximum;

			if (this._view == null)
			{
				return;
			}
			
			// The video restore offer shows only at the canopy, when the health ratio is under
			// 0.75 and regeneration is positive.
			_view.SetStatusInfo(content1, icon, description, _instance.Name == "Canopy" && healthPercent < 0.75f && _playerStatus.Health.Regenerate > 0);
			
			// At or past the last upgrade there is nothing to buy, so the upgrade parts are hidden
			// and Show stops here.
			if (_currentLevel >= _instance.Upgrades.Length)
			{
				_view.HidePowerUps();
				_view.HidePanel();
				return;
			}

			string before;
			string for25;
			string forMax;
			// The canopy compares regeneration at this level and the next; other stations compare
			// the max with the max plus 20, matching the raise in LevelUp, so a max of 100 shows
			// 100 then 120.
			if (_instance.Name == "Canopy")
			{
				before = _localization.Get("Time.For");
				for25 = _healthRegenerationSettings.GetAmountRegeneration(_currentLevel).ToString();
				forMax = _healthRegenerationSettings.GetAmountRegeneration(_currentLevel + 1).ToString();
			}
			else
			{
				before = _localization.Get("Status.Max");
				for25 = status.Maximum.ToString();
				forMax = (status.Maximum + 20).ToString();
			}
			
			// Cost of moving from the current level to the next.
			var ingredients = _instance.Upgrades[_currentLevel].Ingredients;
			
			_view.ShowPowerUps(_currentLevel + 1, for25, forMax, icon, before, _instance.Name == "Canopy");
			_view.ShowPanel(ingredients, _container);
		}
		
		private void OnUpgrade()
		{
			// Placement includes the station name, so each station's upgrade purchase gets its own
			// placement string.
			var data = new ItemsPurchaseManager.IngredientData
			{
				Ingredients = _instance.Upgrades[_currentLevel].Ingredients,
				OnEnough = OnEnough,
				Placement = "buy.ingridients.upgrade." + _instance.Name
			};

			_removeItems.Fire(data);
		}
		
		private void OnEnough()
		{
			// Stock is checked again here before anything is spent; a shortfall opens the
			// NotEnoughProducts alert instead.
			if (IsEnoughIngredients())
			{
				RemoveIngredients();
				// Ingredients are removed while _currentLevel still names the level being bought;
				// Show then rereads the raised level.
				LevelUp();
				Show();
			}
			else
			{
				_transitions.Alert.Fire("NotEnoughProducts");
			}
		}
		
		private bool IsEnoughIngredients()
		{
			var enough = true;
			// Stops at the first ingredient whose container count is below its required amount; an
			// empty list counts as enough.
			foreach (var item in _instance.Upgrades[_currentLevel].Ingredients)
			{
				if (_container.Count(item.Thing) < item.Amount)
				{
					enough = false;
					break;
				}
			}
			return enough;
		}
		
		private void RemoveIngredients()
		{
			foreach (var item in _instance.Upgrades[_currentLevel].Ingredients)
			{
				_container.Remove(item.Thing, item.Amount);
			}
		}
		
		private void LevelUp()
		{
			// Raises the stored level by one, then rereads it to get the new value.
			_instance.Data.First(d => d.Key.Equals("Level")).Value++;
			var level = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;
			
			// Health sets regeneration to the amount for the new level; every other status gets a
			// maxLimit change of 20.
			if (_currentStatus == "Health")
			{
				_playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(level);
			}
			else
			{
				var data = new Scales.ChangesData(Scales.DataBase.EffectType.maxLimit, 20, 0);
				_characteristicsManager.Change(_currentStatus, data);
			}
		}
		
		/// <summary>
		/// Opens the alert popup with a message key through the windows controller.
		/// </summary>
		public class Transitions
		{
			public readonly Acme.Gui.Signals.OpenSignal<AlertPopupManager, string> Alert;

			public Transitions(WindowsController window)
			{
				Alert = window.Window<AlertPopupManager, string>();
			}
		}
	}
}
