/*
 * Drives the upgrade window for the current station. Attach takes the station from StationManager,
 * and Listen wires the back and upgrade buttons and then draws the window. Show lists the current
 * and next level, the time bonus before and after, and the cost. Upgrading goes through the item
 * purchase signal; its callback spends the ingredients, raises the stored level, resets the
 * process count and returns to the upgradable craft window.
 */
using System;
using System.Linq;
using System.Text;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Garmerix;
using Advertising.Enums;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Models;
using Survival.Views.UIPanels;
using Tutorial.Signals;
using Things.Models;
using Containers.Controllers;
using DefaultNamespace;
using ItemsPurchase;
using ItemsPurchase.Signals01;
using Survival.Windows.Panels.NewStations;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
	public class UpgradeStationManager : ICrafting, IPanel
	{
		public string Uid => "UprgadeStation";
		
		private readonly UIUpgradeStationPanel _view;
		private readonly StationManager _stationManager;
		private readonly AnalyticsRaft _analyticsRaft;
		private readonly Transitions _transitions;
		private readonly Acme.Gui.Signals.OnBack _onBack;
		private readonly LocalizationManager _localization;
		private readonly Items _items;
		private readonly StackContainer _container;
		private readonly TryRemoveItems01 _removeItems;
		
		/// <summary>
		/// Set on each Attach from StationManager.Current; Show and the upgrade path read it.
		/// </summary>
		private StationInstance _instance;
		/// <summary>
		/// Stored level clamped by Show to the last upgrade index; it selects the upgrade whose
		/// cost is spent.
		/// </summary>
		private int _currentLevel;
		
		public UpgradeStationManager(UIUpgradeStationPanel view, Transitions transitions, 
		Acme.Gui.Signals.OnBack onBack, LocalizationManager localization, Items items, StackContainer container,
		StationManager stationManager, TryRemoveItems01 removeItems, AnalyticsRaft analyticsRaft)
		{
			_view = view;
			_stationManager = stationManager;
			_analyticsRaft = analyticsRaft;
			_transitions = transitions;
			_onBack = onBack;
			_localization = localization;
			_items = items;
			_container = container;
			_removeItems = removeItems;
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
			_view.Listen(OnBack, OnUpgrade);
			Show();
		}

		public void Unlisten()
		{
			_view.Unlisten();
		}
		
		private void Show()
		{
			var title = _localization.Get(_instance.Name + ".Name");
			
			_currentLevel = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;
			
			// Clamps so Upgrades stays indexable at the top level: with three upgrades and a
			// stored level of 3, it shows level 3, then 4, with the last upgrade's cost.
			if (_currentLevel >= _instance.Upgrades.Length)
			{
				_currentLevel = _instance.Upgrades.Length - 1;
			}
			
			var levelCurrentString = string.Format(_localization.Get("Crafting.Level"), _currentLevel + 1);
			var levelNextString = string.Format(_localization.Get("Crafting.Level"), _currentLevel + 2);
			var content = _localization.Get(_instance.Name + ".Description");
			var icon = _items.Get(_instance.Name).Icon;
			var ingredients = _instance.Upgrades[_currentLevel].Ingredients;
			// The before bonus is 0 at level 0 and otherwise the previous upgrade's TimeCoef; the
			// after bonus is this upgrade's, so level 2 shows Upgrades[1] then Upgrades[2].
			var bonusBefore = new Bonus(_localization.Get("Stations.Bonus"), _currentLevel == 0 ? 0 : GetTimeBonus(_currentLevel - 1));
			var bonusAfter = new Bonus(_localization.Get("Stations.Bonus"), GetTimeBonus(_currentLevel));
			var bonusesList = new []{bonusBefore, bonusAfter};
			
			_view.Show(title, levelCurrentString, content, icon, ingredients, _container);
			_view.ShowBonuses(levelCurrentString, levelNextString, bonusesList);
		}
		
		private BonusData GetBonus(int level)
		{
			// Takes the last recipe unlocked at level plus one and, if there is none, tries the
			// next lower level.
			var recipe = _instance.Recipes.LastOrDefault(r => r.Level == level + 1);
			
			if (recipe != null)
			{
				var count = recipe.Result[0].Amount.ToString();
				var text = FromSecondToText(recipe.Duration);
				return new BonusData{Count = count, Text = text};
			}
			
			return GetBonus(level - 1);
		}
		
		private int GetTimeBonus(int level)
		{
			return _instance.Upgrades[level].TimeCoef;
		}
		
		/// <summary>
		/// Splits seconds into days, hours, minutes and seconds after the Time.For prefix, skipping
		/// zero parts, so 90061 gives 1 day, 1 hour, 1 minute and 1 second; zero leaves only the
		/// prefix.
		/// </summary>
		private string FromSecondToText(int seconds)
		{
			var content = new StringBuilder();
			content.Append(_localization.Get("Time.For"));
			
			var day = seconds / (24 * 3600);
			if (day > 0)
			{
				content.AppendFormat(" {0} {1}", day, _localization.Get("Time.D"));
				seconds -= day * 24 * 3600;
			}
			
			var hour = seconds / 3600;
			if (hour > 0)
			{
				content.AppendFormat(" {0} {1}", hour, _localization.Get("Time.H"));
				seconds -= hour * 3600;
			}
			
			var minute = seconds / 60;
			if (minute > 0)
			{
				content.AppendFormat(" {0} {1}", minute, _localization.Get("Time.M"));
				seconds -= minute * 60;
			}
			
			if (seconds > 0)
			{
				content.AppendFormat(" {0} {1}", seconds, _localization.Get("Time.S"));
			}
			
			return content.ToString();
		}
		
		private void OnBack()
		{
			// Fires the back signal before opening the upgradable craft window for
			// StationUpgradable.
			_onBack.Fire();
			
			var data = new CraftUpgradableManager.Data{ StationUid = "StationUpgradable"};
			
			_transitions.Craft.Fire(data);
		}
		
		private void OnUpgrade()
		{
			// Checks the raw stored level, since Show's clamped _currentLevel never reaches
			// Upgrades.Length.
			if ((int)_instance.Data.First(d => d.Key.Equals("Level")).Value >= _instance.Upgrades.Length)
			{
				return;
			}
			
			RemoveIngredients();
		}
		
		private void RemoveIngredients()
		{
			var data = new ItemsPurchaseManager.IngredientData
			{
				Ingredients = _instance.Upgrades[_currentLevel].Ingredients,
				OnEnough = OnEnoughIngredients,
				Placement = "buy.ingridients.upgrade"
			};
			
			_removeItems.Fire(data);
		}
		
		/// <summary>
		/// Removes each ingredient without counting stock again, then levels up and returns to the
		/// craft window.
		/// </summary>
		private void OnEnoughIngredients()
		{
			foreach (var item in _instance.Upgrades[_currentLevel].Ingredients)
			{
				_container.Remove(item.Thing, item.Amount);
			}
			
			LevelUp();
			OnBack();
		}
		
		private void LevelUp()
		{
			_instance.Data.First(d => d.Key.Equals("Level")).Value++;
			// The process count restarts at zero for each new level.
			_instance.Data.First(d => d.Key.Equals("ProcessCount")).Value = 0;
			
			var level = _instance.Data.First(d => d.Key.Equals("Level")).Value;
			// Analytics gets the stored level plus one, so a level raised from 1 to 2 is reported
			// as 3.
			_analyticsRaft.OnBuildingUpgrade(_instance.Name, (int)(level + 1));
		}
		
		public class Transitions
		{
			public readonly Acme.Gui.Signals.OpenSignal<CraftUpgradableManager, CraftUpgradableManager.Data> Craft;
			public readonly Acme.Gui.Signals.OpenSignal<AlertPopupManager, string> Alert;

			public Transitions(WindowsController window)
			{
				Craft = window.Window<CraftUpgradableManager, CraftUpgradableManager.Data>();
				Alert = window.Window<AlertPopupManager, string>();
			}
		}
		
		/// <summary>
		/// Count and label pair built by GetBonus from a recipe's first result and its duration.
		/// </summary>
		private class BonusData
		{
			public string Count;
			public string Text;
		}
	}
}
