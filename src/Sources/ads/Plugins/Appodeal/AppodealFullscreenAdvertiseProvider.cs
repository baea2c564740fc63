/*
 * Tracks one Appodeal fullscreen ad type through its states and turns SDK events into one-shot
 * result callbacks. Preload moves to Loading, stores its callback and asks Appodeal to cache; a
 * subclass routes the listener's state events into OnStateChange, which answers that callback.
 * Show needs the tracked state to be Ready, drops it to Idle and leaves its callback for
 * OnShowResult. Each stored callback is cleared after one call, so later SDK events notify no one.
 */
using System;
using Advertising.Enums;
using Advertising.Interfaces;
using AppodealAds.Unity.Api;
using UnityEngine;

namespace Advertising.AppoD
{
    public class AppodealFullscreenAdvertiseProvider : IAdvertiseProvider
    {
        /// <summary>
        /// Appodeal ad-type value supplied by the subclass and passed to show, cache and isLoaded.
        /// </summary>
        private readonly int _adType;
        private readonly bool _autopreload;
        private Action<Result> _showAction;
        private Action<Result> _preloadAction;
        private AdState _currentState;

        public AppodealFullscreenAdvertiseProvider(int adType, bool autopreload)
        {
            _adType = adType;
            _autopreload = autopreload;
        }

        protected void OnShowResult(Result result)
        {
            Debug.Log("OnStateChange result: " + result);
            if (_showAction == null) return;

            _showAction(result);
            _showAction = null;
        }

        protected void OnStateChange(AdState result)
        {
            _currentState = result;
            Debug.Log("OnStateChange _currentState: " + _currentState);
            if (_preloadAction == null) return;

            // Only Ready reports Success; any other state, such as NotReady, reports Fail.
            _preloadAction(_currentState != AdState.Ready ? Result.Fail : Result.Success);
            _preloadAction = null;
        }

        public void Show(Action<Result> onShowResult)
        {
            Debug.Log("Show: " + _currentState);
            if (_currentState != AdState.Ready)
            {
                if (onShowResult != null)
                    onShowResult(Result.NoAdvertise);
                return;
            }

            // Dropping to Idle before showing makes a second Show answer NoAdvertise until a new
            // Ready arrives.
            _currentState = AdState.Idle;
            _showAction = onShowResult;
            Appodeal.show(_adType);
        }

        public void Preload(Action<Result> onPreloadResult)
        {
            Debug.Log("Preload _currentState: " + _currentState);
            // With autopreload on, or a load already running or done, the request is refused with
            // GlobalError and no cache call is made.
            if (_autopreload || _currentState == AdState.Loading || _currentState == AdState.Ready)
            {
                if (onPreloadResult != null)
                    onPreloadResult(Result.GlobalError);
                return;
            }

            if (IsNotInternetConnection())
            {
                if (onPreloadResult != null)
                    onPreloadResult(Result.NoInternet);
                return;
            }

            _currentState = AdState.Loading;
            _preloadAction = onPreloadResult;
            Appodeal.cache(_adType);
        }

        public bool IsReady()
        {
            // Asks the SDK directly, so it can differ from the tracked state that Show checks.
            return Appodeal.isLoaded(_adType);
        }

        public AdState GetState()
        {
            return _currentState;
        }

        private static bool IsNotInternetConnection()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
    }
}
