/*
 * Schedules local notifications when the app pauses (unless an advert is showing) or quits, and
 * cancels them all on resume. Each kind has its own ids, and each sender cancels its id before
 * sending, so rescheduling replaces old notices. The ranges are stations 100–109, study 110, radar
 * 111, journey 113, free coins 114–122, return reminders 200–210 and GatchBox 250. A kind is
 * skipped when its localization lookup returns the string "Exception".
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using DefaultNamespace;
using Push.Local;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace LocalPushNotification.StationPush
{
	public class StationPushListener : MonoBehaviour
	{
		public class StationWithTime
		{
			public string StationName;

			public long Time;

			public string Receipt;

			public StationWithTime(string stationName, long time)
			{
				StationName = stationName;
				Time = time;
			}
		}

		private const int STATION_PUSH_ID = 100;

		private const int STUDY_PUSH_ID = 110;

		private const int RADAR_PUSH_ID = 111;

		private const int JOURNEY_PUSH_ID = 113;

		private const int FREE_COINS_PUSH_ID = 114;

		private const int BACK_PUSH_ID = 200;

		private const int GATCH_BOX_PUSH_ID = 250;

		private const int PUSH_COUNT = 5;

		private const int PUSH_REPEAT_COUNT = 2;

		[Inject]
		private StationManager _stationManager;

		[Inject]
		private CraftStudiedInfoManager _craftStudied;

		[Inject]
		private JourneyManager _journeyManager;

		[Inject]
		private PushManager _pushController;

		[Inject]
		private LocalizationManager _localization;

		[Inject]
		private AdvertiseShow _advertiseShow;

		[Inject]
		private IDataService _dataService;

		private void OnApplicationPause(bool pauseStatus)
		{
			// Pausing while an advert is on screen only cancels pending notices; resuming cancels
			// them all and clears the advert flag.
			if (pauseStatus)
			{
				OnPause();
			}
			else
			{
				_pushController.Controller.CancelAllPush();
				_advertiseShow.IsAdvertiseShowNow = false;
			}
		}

		private void OnApplicationQuit()
		{
			// Quitting schedules without a global cancel first; each sender still cancels its own
			// id before sending.
			CreatePushes();
		}

		private void OnPause()
		{
			_pushController.Controller.CancelAllPush();
			if (!_advertiseShow.IsAdvertiseShowNow)
			{
				CreatePushes();
			}
		}

		private void CreatePushes()
		{
			CreateStationsPush();
			CreateStudyPush();
			CreateJourneyPush();
			CreateFreeCoinsPush();
			CreateBackPushes();
			CreateGatchBoxPush();
		}

		private void CreateStationsPush()
		{
			if (!(_stationManager == null) && !(_pushController == null))
			{
				List<StationWithTime> stationTimes = _stationManager.GetStationTimes();
				if (stationTimes != null && stationTimes.Count != 0)
				{
					// Station ids start at 100 and rise only when a notice is sent, so with at
					// most ten stations they stay below the study id 110.
					int num = 100;
					int num2 = Mathf.Min(10, stationTimes.Count);
					for (int i = 0; i < num2; i++)
					{
						StationWithTime stationWithTime = stationTimes[i];
						if (stationWithTime.StationName == "Radar")
						{
							// The radar entry gets its own fixed id and does not use a station
							// slot.
							CreateRadarPush(stationWithTime.Time);
							continue;
						}
						string text = _localization.Get("StationPush." + stationWithTime.StationName, "1", true);
						if (text != "Exception")
						{
							_pushController.Controller.CancelPush(num);
							_pushController.Controller.SendPush(num, _localization.Get("Station.Manufacture", stationWithTime.StationName), text, stationWithTime.Time);
							num++;
							continue;
						}
						// Without a station-specific text, the recipe's localized name plus a
						// generic suffix is used. Nothing is sent when the recipe is empty or its
						// name lookup fails.
						string receipt = stationWithTime.Receipt;
						if (!string.IsNullOrEmpty(receipt))
						{
							string text2 = _localization.Get(receipt, "Name");
							if (text2 != "Exception")
							{
								_pushController.Controller.CancelPush(num);
								_pushController.Controller.SendPush(num, _localization.Get("Station.Manufacture", stationWithTime.StationName), text2 + " - " + _localization.Get("StationPush.Other", "1", false), stationWithTime.Time);
								num++;
							}
						}
					}
				}
			}
		}

		private void CreateStudyPush()
		{
			CraftStudiedInfoManager.StudyTimers studyTimer = _craftStudied.GetStudyTimer();
			if (studyTimer != null)
			{
				string text = _localization.Get("Craft", "StudyInProgress");
				if (text != "Exception")
				{
					_pushController.Controller.CancelPush(110);
					_pushController.Controller.SendPush(110, text, _localization.Get(studyTimer.Receipt, "Name") + " - " + _localization.Get("StudyPush", "1", false), studyTimer.Time);
				}
			}
		}

		private void CreateRadarPush(long time)
		{
			string text = _localization.Get("Map", "Name");
			if (!(text == "Exception"))
			{
				_pushController.Controller.CancelPush(111);
				_pushController.Controller.SendPush(111, text, _localization.Get("MapResearchPush", "1", false), time);
			}
		}

		private void CreateJourneyPush()
		{
			int tripRemainingTime = _journeyManager.GetTripRemainingTime();
			if (tripRemainingTime > 0)
			{
				string text = _localization.Get("MapWindow", "SwimAnchorWindow");
				if (text != "Exception")
				{
					_pushController.Controller.CancelPush(113);
					_pushController.Controller.SendPush(113, text, _localization.Get("TripFinishPush", "1", false), tripRemainingTime);
				}
			}
		}

		private void CreateFreeCoinsPush()
		{
			// Five notices at 19:00 on each of the next five days, with ids 114, 116, 118, 120 and
			// 122.
			for (int i = 0; i < 5; i++)
			{
				_pushController.Controller.CancelPush(114 + i * 2);
				_pushController.Controller.SendPush(114 + i * 2, Application.productName, _localization.Get("LocalPush", "FreeCoins"), GetTime(i + 1));
			}
		}

		private void CreateBackPushes()
		{
			// Starting from the day of year modulo 5 rotates which message keys are used, e.g. day
			// 37 uses keys 2 to 6. The loop stops at the first key without a title.
			int num = DateTime.Today.DayOfYear % 5;
			for (int i = num; i < num + 5; i++)
			{
				string text = _localization.Get("LocalPush.Message", i.ToString(), true);
				string text2 = _localization.Get("LocalPush.Title", i.ToString(), true);
				if (text2 == "Exception")
				{
					break;
				}
				for (int j = 0; j < 2; j++)
				{
					// i % 5 differs across the five keys, so num2 covers 0–9 without repeats: each
					// key fires on day i % 5 and five days later, both at 18:00. After 18:00 every
					// slot moves one day later, so slot 0 never targets today's already-passed
					// 18:00. Example: i 6, j 1 gives 6, or 7 after 18:00, so id 207.
					int num2 = i % 5 + 5 * j;
					if (DateTime.Now.Ticks >= DateTime.Today.AddHours(18.0).Ticks)
					{
						num2++;
					}
					_pushController.Controller.CancelPush(200 + num2);
					_pushController.Controller.SendPush(200 + num2, text2, text, GetTime(num2, 18f));
				}
			}
		}

		private void CreateGatchBoxPush()
		{
			// A tick is 100 ns, so dividing by 10,000,000 gives seconds until the saved superbox
			// time, negative if that moment has passed.
			long num = (_dataService.GetLong("save.timer.superbox") - DateTime.Now.Ticks) / 10000000;
			string text = _localization.Get("GatchBoxPush.Message");
			string text2 = _localization.Get("GatchBoxPush.Title");
			if (!(text2 == "Exception"))
			{
				_pushController.Controller.CancelPush(250);
				_pushController.Controller.SendPush(250, text2, text, num);
			}
		}

		private long GetTime(int day, float hour = 19f)
		{
			// Seconds from now until the given hour on the day that many days after today, e.g.
			// day 1 with the default 19 gives seconds until 19:00 tomorrow.
			long ticks = DateTime.Today.AddDays(day).AddHours(hour).Ticks - DateTime.Now.Ticks;
			return ticks / 10000000;
		}
	}
}
