/*
 * Tracks player experience and level on the HUD status bar. The constructor subscribes to the
 * AddExpirience signal. Each amount shows a "+ n" popup and is added to the saved player's
 * CurrentExpirience, whose setter calls UpLevel once the threshold for the current level is
 * reached. Every write is skipped while sandbox mode is on. Initialize clamps the saved level and
 * restores the level label and progress bar.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;
using Save;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Models;
using Zenject;
using Garmerix;

namespace Survival.Windows.Panels
{
	public class ExpirienceManager : IHud, IInitializable
	{
		public class Transitions
		{
			public readonly OpenSignal<SandboxWindowManager> Sandbox;

			public Transitions(WindowsController windows)
			{
				Sandbox = windows.Window<SandboxWindowManager>();
			}
		}

		private readonly UIHudStatusBar _view;

		private readonly AddExpirience _addExpirience;

		private readonly PlayerLevels _levels;

		private readonly PlayerManager _playerManager;

		private readonly AnalyticsManager _analytics;

		private readonly AnalyticsRaft _analyticsRaft;

		private readonly Transitions _transitions;

		private readonly LevelUpManager _levelUpManager;

		private Save.Models.PlayerJson Player =>
			_playerManager.GetPlayerJson();

		/// <summary>
		/// The threshold is read from the Levels entry indexed by the saved zero-based Level.
		/// </summary>
		private float ExpirienceForLevel =>
			_levels.Levels[Player.Level].Expirience;

		private float CurrentExpirience
		{
			get => Player.CurrentExpirience;
			set
			{
				if(SaveGameManager.SandboxEnabled)
				{
					return;
				}

				Player.CurrentExpirience = value;

				// _level is min(Level + 1, Length). With 10 levels, Level 8 gives 9 < 10 and can
				// level up, while Level 9 gives 10, so growth stops at the last entry.
				if (_levelMax > _level && CurrentExpirience >= ExpirienceForLevel)
				{
					UpLevel();
				}
			}
		}

		private int _levelMax =>
			_levels.Levels.Length;

		/// <summary>
		/// The displayed level is one-based: saved Level 0 shows as 1.
		/// </summary>
		private int _level =>
			Mathf.Min(Player.Level + 1, _levelMax);

		public string Uid => "Expirience";

		public ExpirienceManager(UIHudStatusBar view, AddExpirience addExpirience, PlayerLevels levels, PlayerManager playerManager, AnalyticsManager analytics, AnalyticsRaft analyticsRaft, Transitions transitions, LevelUpManager levelUpManager)
		{
			_view = view;
			_addExpirience = addExpirience;
			_levels = levels;
			_playerManager = playerManager;
			_analytics = analytics;
			_analyticsRaft = analyticsRaft;
			_transitions = transitions;
			_levelUpManager = levelUpManager;
			_addExpirience.Listen(AddExpirience);
		}

		public void Attach(UnityEngine.Transform parent)
		{
		}
		public void Detach()
		{
		}
		public void Listen()
		{
		}
		public void Unlisten()
		{
		}

		private void Show(int amount)
		{
			// Zero or negative amounts show no popup, but AddExp still adds them.
			if (amount <= 0)
			{
				return;
			}
			_view.ShowExpirience($"+ {amount}");
		}

		private void AddExpirience(int amount)
		{
			if (SaveGameManager.SandboxEnabled)
			{
				return;
			}
			Show(amount);
			AddExp(amount);
		}

		private void AddExp(int amount)
		{
			if (SaveGameManager.SandboxEnabled)
			{
				return;
			}
			CurrentExpirience += amount;
			_view.SetProgress(CurrentExpirience / ExpirienceForLevel);
		}

		private void UpLevel()
		{
			if (Player.Level >= _levels.Levels.Length - 1)
			{
				return;
			}
			// Level is incremented in the save before it is passed on.
			_levelUpManager.LevelUp(++Player.Level, true);

			// Checked after the increment, so reaching saved level 4 or 6 reports displayed levels
			// 5 or 7.
			if (Player.Level == 4 || Player.Level == 6)
			{
				_analyticsRaft.UpLevel(Player.Level + 1);
			}

			// The setter runs again with 0, and excess experience is discarded. With a threshold
			// of 100, 90 + 30 = 120 levels up, and the extra 20 is lost.
			CurrentExpirience = 0;
			var newLevel = _level;
			_view.SetLevel(newLevel);

			var eventData = new Dictionary<string, object>() { { "Level", newLevel.ToString() } };
			_analytics.Event("player.level.up", eventData);
			// Reaching saved level 9 opens the sandbox window.
			if(Player.Level == 9 && !SaveGameManager.SandboxEnabled)
			{
				_transitions.Sandbox.Fire();
			}
		}

		public void Initialize()
		{
			// Clamps a saved level beyond the table to the last index, so the Levels lookups stay
			// in range.
			if (Player.Level >= _levels.Levels.Length - 1)
			{
				Player.Level = _levels.Levels.Length - 1;
			}

			_view.SetLevel(_level);
			// _level - 1 equals the clamped saved Level, passed with false rather than the true
			// that UpLevel uses.
			_levelUpManager.LevelUp(_level - 1, false);
			_view.SetProgress(CurrentExpirience / ExpirienceForLevel);
		}
	}
}
