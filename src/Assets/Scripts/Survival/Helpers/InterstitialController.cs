/*
 * Throttles interstitial ads. Show plays one only after the tutorial is done, from the second
 * recorded game launch on, and once the persisted next-allowed time has passed; it then pushes
 * that time forward and saves it.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Quests;
using Statistics;
using DefaultNamespace;
using UnityEngine;
using Zenject;

namespace Survival.Helpers
{
	public class InterstitialController : IInitializable
	{
		private readonly AdvertiseShow _advertise;
		private readonly StatisticsManager _statistics;
		private readonly IDataService _dataService;

		/// <summary>
		/// DateTime ticks are 100 ns long, so 18,000,000,000 ticks is 1,800 s, or 30 minutes
		/// between ads.
		/// </summary>
		private const long TIME_TO_NEXT_ADV = 18000000000;
		private const string NEXT_ADV_TIME_KEY = "Adv.NextTime";
		private long _time;

		public InterstitialController(AdvertiseShow advertise, StatisticsManager statistics, IDataService dataService)
		{
			_advertise = advertise;
			_dataService = dataService;
			_statistics = statistics;
		}

		public void Show()
		{
			Debug.Log("I want to show interstitial, can I do it?");

			if (!EventQuestStarter.TutorialDone)
			{
				return;
			}

			if (_statistics.GetLocalEntry("player.gameLaunch") == null)
			{
				return;
			}

			var statEntry = _statistics.GetLocalEntry("player.gameLaunch");

			if (statEntry.Count < 2)
			{
				return;
			}

			// Compares against the saved value, so the wait carries over across restarts once
			// Initialize has loaded it.
			if (DateTime.Now.Ticks < _time)
			{
				return;
			}

			Debug.Log("Yes, you can!");

			_advertise.ShowInterstitial("backpack");
			_time = DateTime.Now.Ticks + TIME_TO_NEXT_ADV;
			Save();
		}


		public void Initialize()
		{
			Load();
		}
		
		private void Save()
		{
			_dataService.SetLong(NEXT_ADV_TIME_KEY, _time);
		}

		private void Load()
		{
			if (_dataService.Has(NEXT_ADV_TIME_KEY))
			{
				_time = _dataService.GetLong(NEXT_ADV_TIME_KEY);
				return;
			}

			// With nothing saved yet, the allowed time is set to now, so the first eligible Show
			// plays an ad.
			_time = DateTime.Now.Ticks;
			Save();
		}
	}
}
