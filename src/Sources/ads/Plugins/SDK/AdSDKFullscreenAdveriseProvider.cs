/*
 * Tracks a fullscreen ad served through a native bridge, turning string state messages into
 * AdState changes and one-shot preload and show callbacks. Show asks a static proxy to display the
 * ad and arms timers on the listener, since coroutines need a MonoBehaviour; ListenState, fed by a
 * subclass, moves the state and answers callbacks. In autopreload mode the provider reloads by
 * itself after a show or a failed load, and manual Preload calls are refused.
 */
using System;
using System.Collections;
using Advertising.Enums;
using Advertising.Interfaces;
using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKFullscreenAdveriseProvider : IAdvertiseProvider
    {
        protected readonly INativeBridge _bridge;
        private readonly bool _autopreload;
        private readonly AdSDKListener _sdk;
        private readonly INativeBridge _staticBridge;
        private AdState _currentState;

        private Action<Result> _preloadAction;
        private Action<Result> _onShowResult;

        public AdSDKFullscreenAdveriseProvider(INativeBridge bridge, AdSDKListener sdk, bool autopreload)
        {
            _bridge = bridge;
            _sdk = sdk;
            _autopreload = autopreload;
            // Starting in Loading means an early Preload issues no load and just waits for the
            // first READY or FAIL.
            _currentState = AdState.Loading;
            _staticBridge = new AndroidStaticBridge("sdk.ad.AdvertiseProxy");
        }

        /// <summary>
        /// DismissTimer and FailTimer race to answer the same show callback; whichever fires first
        /// with it still set wins and clears it.
        /// </summary>
        private IEnumerator DismissTimer(float time)
        {
            yield return new WaitForSeconds(time);

            if (_onShowResult != null)
            {
                _onShowResult(Result.Success);
            }

            _onShowResult = null;
        }

        private IEnumerator FailTimer(float time)
        {
            yield return new WaitForSeconds(time);

            if (_onShowResult != null)
            {
                _onShowResult(Result.Fail);
            }

            _onShowResult = null;
        }

        private IEnumerator PreloadAfterShow()
        {
            yield return new WaitForSeconds(5);

            _Preload(false);
        }

        public void Show(Action<Result> onShowResult)
        {
            if (_currentState != AdState.Ready)
            {
                if (onShowResult != null)
                    onShowResult(Result.NoAdvertise);
                return;
            }

            // Example: Show at 0 s arms Fail at 5 s; SHOWED at 1 s arms Success at 3 s, which
            // wins, while SHOWED later than 3 s loses to the Fail timer.
            bool result = _staticBridge.Invoke<bool>("show", _bridge.GetObject());

            if (result)
            {
                _currentState = AdState.Idle;
                _onShowResult = onShowResult;
                _sdk.StartCoroutine(FailTimer(5f));
                if (_autopreload)
                {
                    _sdk.StartCoroutine(PreloadAfterShow());
                }
            }
            else
            {
                // A refused show keeps the ad Ready for another attempt and stores no callback.
                _currentState = AdState.Ready;
                _onShowResult = null;
            }
        }

        public void Preload(Action<Result> onPreloadResult)
        {
            if (_autopreload)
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

            // Records whether an earlier callback was pending before it is overwritten; _Preload
            // uses this to choose between waiting and answering GlobalError.
            bool isNullListener = _preloadAction == null;

            _preloadAction = onPreloadResult;
            _Preload(isNullListener);
        }

        private void _Preload(bool isNullListener)
        {
            // Any state other than Loading or Ready starts a new native load.
            if (_currentState != AdState.Loading && _currentState != AdState.Ready)
            {
                _currentState = AdState.Loading;
                _bridge.Invoke("preloadAd");
            }
            else
            {
                // No earlier callback was pending: the new one stays stored and is answered by the
                // next READY or FAIL.
                if (isNullListener)
                    return;

                // An earlier callback was pending: the newest stored callback gets GlobalError and
                // is cleared.
                if (_preloadAction != null)
                {
                    _preloadAction(Result.GlobalError);
                }

                _preloadAction = null;
            }
        }

        public bool IsReady()
        {
            return _currentState == AdState.Ready;
        }

        public AdState GetState()
        {
            return _currentState;
        }

        protected void ListenState(string state)
        {
            switch (state)
            {
                // SHOWED gives Success 2 s later and REWARD almost at once, each only if the 5 s
                // Fail timer has not fired first.
                case "SHOWED":
                    _sdk.StartCoroutine(DismissTimer(2));
                    break;
                case "REWARD":
                    _sdk.StartCoroutine(DismissTimer(0.01f));
                    break;
                case "FAIL":
                    SwitchState(AdState.NotReady);
                    break;
                case "READY":
                    SwitchState(AdState.Ready);
                    break;
                default:
                    throw new InvalidOperationException("Check Listener");
            }
        }

        private void SwitchState(AdState state)
        {
            _currentState = state;

            // In autopreload mode a failed load schedules a retry 20 s later.
            if (_currentState == AdState.NotReady && _autopreload)
            {
                _sdk.StartCoroutine(Autopreload());
            }

            if (_preloadAction == null) return;

            _preloadAction(_currentState != AdState.Ready ? Result.Fail : Result.Success);
            _preloadAction = null;
        }

        private IEnumerator Autopreload()
        {
            yield return new WaitForSeconds(20);

            // Retries only if no other load or show changed the state during the wait.
            if (_currentState == AdState.NotReady)
            {
                _Preload(false);
            }
        }

        static bool IsNotInternetConnection()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
    }
}
