/*
 * Receives Appodeal rewarded-video and interstitial callbacks and forwards them as this program's
 * AdState and Result values to whatever handler a provider has assigned. A load success or failure
 * becomes Ready or NotReady; a finished video becomes Success, a closed video Fail, and a closed
 * interstitial Success. Events with no handler assigned are dropped.
 */
using System;
using AppodealAds.Unity.Common;
using AppodealAds.Unity.Api;
using UnityEngine;

namespace Advertising.AppoD
{
	public class AppodealListener : MonoBehaviour, IRewardedVideoAdListener, IInterstitialAdListener
	{
		private static AppodealListener _instanceSdk;

		public Action<Enums.AdState> OnVideoStateChange;
		public Action<Enums.Result> OnVideoShowResult;
		
		public Action<Enums.AdState> OnInterstitialStateChange;
		public Action<Enums.Result> OnInterstitialShowResult;
		
		/// <summary>
		/// Keeps the first instance as a hidden object that survives scene loads; any later copy
		/// destroys its own GameObject.
		/// </summary>
		public void Awake()
		{
			if (_instanceSdk == null)
			{
				_instanceSdk = this;
				name = "Appodeal";
				gameObject.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			// Forwards regained focus to Appodeal.onResume; losing focus does nothing.
			if (hasFocus)
			{
				Appodeal.onResume();
			}
		}

		public void onRewardedVideoLoaded(bool precache)
		{
			if (OnVideoStateChange == null) return;
			
			OnVideoStateChange(Enums.AdState.Ready);
		}

		public void onRewardedVideoFailedToLoad()
		{
			if (OnVideoStateChange == null) return;
			
			OnVideoStateChange(Enums.AdState.NotReady);
		}

		public void onRewardedVideoShown()
		{
		}

		public void onRewardedVideoFinished(double amount, string name)
		{
			if (OnVideoShowResult == null) return;
			
			OnVideoShowResult(Enums.Result.Success);
		}

		/// <summary>
		/// If the SDK reports finished before closed, the provider has already cleared its callback
		/// after Success, so this Fail reaches no caller.
		/// </summary>
		public void onRewardedVideoClosed(bool finished)
		{
			if (OnVideoShowResult == null) return;
			
			OnVideoShowResult(Enums.Result.Fail);
		}

		public void onInterstitialLoaded(bool isPrecache)
		{
			if (OnInterstitialStateChange == null) return;
			
			OnInterstitialStateChange(Enums.AdState.Ready);
		}

		public void onInterstitialFailedToLoad()
		{
			if (OnInterstitialStateChange == null) return;
			
			OnInterstitialStateChange(Enums.AdState.NotReady);
		}

		public void onInterstitialShown()
		{
		}

		public void onInterstitialClosed()
		{
			if (OnInterstitialShowResult == null) return;
			
			OnInterstitialShowResult(Enums.Result.Success);
		}

		public void onInterstitialClicked()
		{
		}
	}
}
