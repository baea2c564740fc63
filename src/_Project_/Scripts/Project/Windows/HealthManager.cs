/*
 * Drives the HUD status bar for health, hunger and thirst. Each Step refreshes the view and turns
 * the hunger and thirst restore buttons on or off from the current values, advert timers and pause
 * flag. Pressing a restore button records the target status and opens a yes/no popup. Choosing yes
 * plays a video, and its completion callback adds that status's Regenerate amount through the
 * characteristic manager and logs an analytics event. Pause and screen-state signals only set
 * flags that Step reads. The constructor subscribes to three signals, and level unload drops all
 * three.
 */
namespace Survival.Windows.Panels
{
	using System;
	using System.Collections.Generic;
	using Acme.Analytics;
	using Acme.Gui.Controllers;
	using Acme.Gui.Interfaces;
	using Acme.Gui.Signals;
	using Construct.Replace.Signals;
	using DefaultNamespace;
	using RatingRaft = DefaultNamespace.RatingRaft;
	using Observer;
	using Observer.Interfaces;
	using LoadLevelManager.Signals;
	using Spreadsheets.Stepables;
	using Survival.Models;
	using Survival.Scales;
	using Survival.Scales.DataBase;
	using Survival.Scales.Interfaces;
	using Survival.Signals;
	using Survival.Views.Panels;
	using Survival.Widgets.Enums;
	using Survival.Widgets.UI.Button;
	using UnityEngine;


	public class HealthManager : IHud, IStepable, IPanel
	{
		private readonly UIHudStatusBar _view;
		private readonly PlayerStatus _statusPlayer;
		private readonly AdvertiseShow _advertise;
		private readonly AnalyticsManager _analytics;
		private readonly Transitions _transitions;
		private readonly RatingRaft.RatingRaftManager _ratingRaftManager;

		private readonly Pause _pause;
		private readonly UnloadLevel _unloadLevel;
		private readonly ScreenStateChange _screenStateChange;

		private readonly PlayerStatus _playerStatus;

		/// <summary>
		/// Thresholds compared with the hunger and thirst values in Step; only _show affects which
		/// restore buttons are enabled.
		/// </summary>
		private int _preload = 70;
		private int _show = 50;

		private readonly ReplaceSignals.Reset _replaceSignalsReset;
		private readonly ICharacteristicManager _characteristicsManager;

		private RestoringType videoType;

		private RestoringType _restoringType;

		private bool _preloaded;

		private float _currentHunger;
		private float _currentThirst;
		
		private IStatus _currentStatus;
		private bool _showVideo;
		private bool _isPaused;

		/// <summary>
		/// Assigned by the constructor, so it holds the most recently constructed instance.
		/// </summary>
		public static HealthManager instence;

		private ScreenState _screenState;
		
		public HealthManager(
			UIHudStatusBar view,
			PlayerStatus statusPlayer,
			AdvertiseShow advertise, 
			Pause pause, UnloadLevel unloadLevel,
			ObserverManager observerManager,
			PlayerStatus playerStatus,
			ReplaceSignals.Reset replaceSignalsReset,
			AnalyticsManager analytics,
			Transitions transitions, 
			RatingRaft.RatingRaftManager ratingRaftManager,
			ScreenStateChange screenStateChange,
			ICharacteristicManager characteristicsManager)
		{
			_view = view;
			_statusPlayer = statusPlayer;
			_advertise = advertise;
			_analytics = analytics;
			_transitions = transitions;
			_ratingRaftManager = ratingRaftManager;
			_pause = pause;
			_unloadLevel = unloadLevel;
			_playerStatus = playerStatus;
			_replaceSignalsReset = replaceSignalsReset;
			_characteristicsManager = characteristicsManager;
			_screenStateChange = screenStateChange;
			// The "UseActivity" observer is read on every restore-button press; while its value is
			// true, presses are ignored.
			_observableIsUseActivity = observerManager.GetObserver<bool>("UseActivity");
			
			_pause.Listen(OnPause);
			_unloadLevel.Listen(OnLevelUnload);
			_screenStateChange.Listen(OnScreenStateChange);

			instence = this;
		}

		private readonly IObserverLite<bool> _observableIsUseActivity;
		public string Uid => "Health";

		private bool _isUseActivity
			=> _observableIsUseActivity.Value;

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
			_view.Listen(OnRestoringButton);
		}

		public void Unlisten()
		{
			// Unlisten can run when no view was injected; without this guard it would dereference
			// null.
			if (_view == null)
			{
				return;
			}

			_view.Unlisten();
		}

		public bool IsPaused => false;
		
		public void Step()
		{
			// Restore buttons are interactive only on the Game or Map screens; _screenState keeps
			// the enum default until the first screen-state signal arrives.
			bool buttonActive = _screenState == ScreenState.Game || _screenState == ScreenState.Map;
			
			_view.Refresh(_statusPlayer, _ratingRaftManager.GetCurrentRating(), _isPaused, buttonActive);

			
			_currentHunger = _statusPlayer.Hunger.Value;
			if (_currentHunger <= _preload && !_preloaded)
			{
				_preloaded = true;
			}
			// The value comes from _statusPlayer while the timer and period come from
			// _playerStatus. Example: not paused, hunger 40, TimerAdv 30, Period 30 enables the
			// button; hunger 51 or TimerAdv 29 disables it.
			if (!_isPaused && _currentHunger <= _show && _playerStatus.Hunger.TimerAdv >= _playerStatus.Hunger.Period)
			{
				_view.HungerRestoringActive(true);
			}
			else
			{
				_view.HungerRestoringActive(false);
			}

			
			_currentThirst = _statusPlayer.Thirst.Value;
			if (_currentThirst <= _preload && !_preloaded)
			{
				_preloaded = true;
			}

			if (!_isPaused && _currentThirst <= _show && _playerStatus.Thirst.TimerAdv >= _playerStatus.Thirst.Period)
			{
				_view.ThirstRestoringActive(true);
			}
			else
			{
				_view.ThirstRestoringActive(false);
			}
		}

		private void OnScreenStateChange(ScreenState screenState)
		{
			_screenState = screenState;
		}

		private void OnPause(bool cond)
		{
			_isPaused = cond;
		}

		private void OnLevelUnload()
		{
			// This handler also unsubscribes itself, so the cleanup runs once per subscription.
			_unloadLevel.Unlisten(OnLevelUnload);
			_screenStateChange.Unlisten(OnScreenStateChange);
			_pause.Unlisten(OnPause);
		}

		private void OnRestoringButton(RestoringType kind, UISimpleButton button)
		{
			if (_isUseActivity)
			{
				return;
			}
			
			_replaceSignalsReset.Fire();
			var data = new YesNoPopupManager.Data();
			switch (kind)
			{
				case RestoringType.Hunger:
					// _currentStatus is kept until the video completes, and OnCompleteVideo
					// changes this status; a later press before completion replaces the target.
					_currentStatus = _statusPlayer.Hunger;
					data.Uid = "CannedVideo";
					break;
				case RestoringType.Thirst:
					_currentStatus = _statusPlayer.Thirst;
					data.Uid = "WaterVideo";
					break;
				case RestoringType.Health:
					_currentStatus = _statusPlayer.Health;
					data.Uid = "HealthVideo";
					break;
				default:
					// Any other RestoringType throws before the popup opens.
					throw new ArgumentOutOfRangeException(nameof(kind), kind, null);
			}

			// The lambda captures kind, so the yes action restores the type that was pressed.
			data.OnYes = () => { OnWatch(kind); };
			_transitions.YesNoPopup.Fire(data);
		}
		private void OnWatch(RestoringType type)
		{
			// Stored in a field because the video callback takes no arguments; a second call
			// before completion overwrites it.
			videoType = type;
			CytarenSdk.PlayVideo(WatchVideo);
		}

		private void WatchVideo()
		{
			// Reports Success for the stored type.
			OnCompleteVideo(global::Advertising.Enums.Result.Success, videoType);
		}



		private void OnCompleteVideo(global::Advertising.Enums.Result result, RestoringType type)
		{
			Debug.Log($"[Restore] Result: {result}");
			var value = 0;
			if (result != global::Advertising.Enums.Result.Success)
			{
				// On a non-success result no characteristic changes and no analytics event is
				// logged.
				ButtonLocked(type);
			}
			else
			{
				switch (type)
				{
					case RestoringType.Hunger:
						// Resetting TimerAdv to 0 makes Step disable this button until the timer
						// reaches Period again; the Health branch resets no timer.
						_playerStatus.Hunger.TimerAdv = 0f;
						value = _playerStatus.Hunger.Regenerate;
						break;
					case RestoringType.Thirst:
						_playerStatus.Thirst.TimerAdv = 0f;
						value = _playerStatus.Thirst.Regenerate;
						break;
					case RestoringType.Health:
						value = _playerStatus.Health.Regenerate;
						break;
				}

				// Increments by the Regenerate amount; for example, with Regenerate 25, the chosen
				// status rises by 25 through the characteristic manager.
				var data = new ChangesData(EffectType.increment, 0, value);
				_characteristicsManager.Change(_currentStatus.Uid, data);
				var info = new Dictionary<string, object>
				{
					{ "restoretype", _currentStatus.Uid }
				};
				_analytics.Event("player.status.restore", info);
			}
		}

		public bool isHPMax()
		{
			// True only when all three statuses exactly equal their maximums, compared with ==.
			if (_statusPlayer.Health.Value == _statusPlayer.Health.Maximum && _statusPlayer.Hunger.Value == _statusPlayer.Hunger.Maximum && _statusPlayer.Thirst.Value == _statusPlayer.Thirst.Maximum)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public void HPMax()
		{
			// Each status is incremented by its own Maximum, and each change logs its own restore
			// event, three in total.
			var data = new ChangesData(EffectType.increment, 0, _statusPlayer.Health.Maximum);
			_characteristicsManager.Change(_statusPlayer.Health.Uid, data);
			var info = new Dictionary<string, object>
			{
				{ "restoretype", _statusPlayer.Health.Uid }
			};
			_analytics.Event("player.status.restore", info);

			data = new ChangesData(EffectType.increment, 0, _statusPlayer.Thirst.Maximum);
			_characteristicsManager.Change(_statusPlayer.Thirst.Uid, data);
			info = new Dictionary<string, object>
			{
				{ "restoretype", _statusPlayer.Thirst.Uid }
			};
			_analytics.Event("player.status.restore", info);

			data = new ChangesData(EffectType.increment, 0, _statusPlayer.Hunger.Maximum);
			_characteristicsManager.Change(_statusPlayer.Hunger.Uid, data);
			info = new Dictionary<string, object>
			{
				{ "restoretype", _statusPlayer.Hunger.Uid }
			};
			_analytics.Event("player.status.restore", info);
		}

		private void ButtonLocked(RestoringType type)
		{
			// Guards against a missing view before calling lock methods.
			if (_view == null)
			{
				return;
			}
			// Hunger locks the hunger button; every other type locks the thirst button.
			if (type == RestoringType.Hunger)
			{
				_view.HungerRestoringLocked();
			}
			else
			{
				_view.ThirstRestoringLocked();
			}
		}

		public class Transitions
		{
			/// <summary>
			/// The opener for the yes/no popup, obtained from the windows controller when the
			/// instance is built.
			/// </summary>
			public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;

			public Transitions(WindowsController window)
			{
				YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
			}
		}
	}
}
