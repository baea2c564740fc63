/*
 * Front end for ads: interstitials, videos and banners through AdvertiseManager's controller.
 * Interstitials and banners are skipped when ads are disabled, a flag persisted in IDataService,
 * or when the player is premium; videos are not gated that way. A video that is not ready is
 * polled by Step while Loading runs. Every video request ends in OnComplete, which clears the
 * showing flag, may open the video-unavailable popup, then calls the caller's callback. The
 * constructor subscribes to the ad switch and pause signals; Initialize loads the persisted flag.
 */
using System;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Garmerix;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Zenject;
using Advertising;
using Advertising.Enums;
using Other;

namespace DefaultNamespace
{
    public class AdvertiseShow : IInitializable, IStepable
    {
        /// <summary>
        /// Persisted per-day tally of video-unavailable popups; TimeStamp marks the start of the
        /// current window in ticks.
        /// </summary>
        [Serializable]
        private class VideoUnavailableCounter
        {
            public int Counter;
            public long TimeStamp;
        }
        
        /// <summary>
        /// Bundles the window open-signals; only VideoUnavailable is fired by this class.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertAttentionPopupManager, string> Alert;
            public readonly OpenSignal<NoAdvManager> DisableAdv;
            public readonly OpenSignal<VideoUnavailablePopup> VideoUnavailable;

            public Transitions(WindowsController windows)
            {
                Alert = windows.Window<AlertAttentionPopupManager, string>();
                DisableAdv = windows.Window<NoAdvManager>();
                VideoUnavailable = windows.Window<VideoUnavailablePopup>();
            }
        }
        
        private readonly AdvertiseSplash _splash;

        private readonly AdvertiseManager _advertise;
        private readonly AnalyticsManager _analyticsManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly Transitions _transitions;
        private readonly TestAdvSwitch _advSwitch;
        private readonly IDataService _dataService;
        private readonly Pause _pause;
        private readonly AudioMixer _audioMixer;
        private readonly Loading _loading;

        private Action<Result> _videoShowResult;
        private Action _videoShow;
        private string _placeShowVideo;
        private string _addAnalyticsData;
        private bool _isAdvEnable;

        private const string ADV_SAVE_KEY = "advertise.disable";
        private const string ADV_COUNT_KEY = "advertise.interstitial.count";
        private const string VIDEO_UNAVAILABLE_COUNTER = "video.unavailable.counter";
        
        private bool _advDisabled;

        private bool _currentPause = true;

        private float _previousVolume;
        
        private bool _needRemovePause;

        private bool _isWaitingVideo;

        private long _waitingVideoTime;

        public bool IsAdvertiseShowNow;
        
        public AdvertiseShow(
            AdvertiseSplash splash,
            AdvertiseManager advertise,
            AnalyticsManager analyticsManager,
            AnalyticsRaft analyticsRaft,
            Transitions transition,
            TestAdvSwitch advSwitch, 
            IDataService dataService, 
            Pause pause,
            AudioMixer audioMixer,
            Loading loading)
        {
            _splash = splash;
            _advertise = advertise;
            _analyticsManager = analyticsManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transition;
            _advSwitch = advSwitch;
            _dataService = dataService;
            _pause = pause;
            _audioMixer = audioMixer;
            _loading = loading;

            _advSwitch.Listen(AdvSwitch);
            _pause.Listen(OnPause);
        }
        
        /// <summary>
        /// Does nothing unless an interstitial exists and is ready. The count under ADV_COUNT_KEY
        /// grows after every close, whatever the result, while onSuccess runs only on
        /// Result.Success. IsAdvertiseShowNow is true in between.
        /// </summary>
        public void ShowInterstitial(string place, Action onSuccess = null)
        {
            var interstitial = _advertise.Controller.Interstitial();
            if (_advDisabled || SubscriptionManager.IsPremium || interstitial == null || !interstitial.IsReady())
            {
                return;
            }

            IsAdvertiseShowNow = true;
            interstitial.Show(result =>
            {
                IsAdvertiseShowNow = false;
                _dataService.SetInt(ADV_COUNT_KEY, _dataService.GetInt(ADV_COUNT_KEY) + 1);
                if (result == Result.Success)
                {
                    onSuccess?.Invoke();
                }
            });
        }

        // A video not loaded yet is waited for a few seconds (Step), then it is unavailable.
        public void ShowVideo(string place, Action<Result> onComplete, string addAnalyticsData = null)
        {
            // Only one request is tracked: a second call before completion replaces the callback,
            // place and analytics data of the first.
            _videoShowResult = onComplete;
            _placeShowVideo = place;
            _addAnalyticsData = addAnalyticsData;
            if (IsVideoReady())
            {
                ShowReadyVideo();
                return;
            }

            _loading.Run();
            _isWaitingVideo = true;
            _waitingVideoTime = DateTime.Now.Ticks;
        }

        private void ShowReadyVideo()
        {
            _loading.Stop();
            IsAdvertiseShowNow = true;
            _advertise.Controller.Video().Show(OnComplete);
        }
        
        /// <summary>
        /// CompleteVideo runs first, so the showing flag and loading indicator are cleared and any
        /// unavailable popup is opened before the caller's callback sees the result.
        /// </summary>
        private void OnComplete(Result result)
        {
            CompleteVideo(result);
                
            if (_videoShowResult == null)
            {
                return;
            }

            _videoShowResult(result);
        }

        private void CompleteVideo(Result result)
        {
            IsAdvertiseShowNow = false;
            _loading.Stop();
            // The popup check has a side effect: it counts and saves each NoAdvertise result
            // outside the GameOver scene.
            if (result == Result.NoAdvertise && CanShowWindowVideoUnavailable())
            {
                _transitions.VideoUnavailable.Fire();
            }
        }

        /// <summary>
        /// The BannerPlace value goes to the controller as an int, alongside a fixed bottom-centre
        /// position.
        /// </summary>
        public void ShowBanner(BannerPlace place)
        {
            if (_advDisabled || SubscriptionManager.IsPremium)
            {
                return;
            }

            _advertise.Controller.Banner()?.Show(BannerPosition.HorizontalBottomCenter, (int)place);
        }

        public void HideBanner()
        {
            _advertise.Controller.Banner()?.Hide();
        }

        public bool IsVideoReady()
        {
            var video = _advertise.Controller.Video();
            return video != null && video.IsReady();
        }
        
        /// <summary>
        /// True only when Unity reports no network reachability at all.
        /// </summary>
        public static bool NoInternet()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
        
        public void Initialize()
        {
            LoadDisabledAdvetise();
        }

        // это сигнал, когда видос стал доступен к показу
        private void OnPreload(Result result)
        {
            if (result != Result.Success)
            {
                return;
            }
            
            _analyticsRaft.SendAdvertiseIsReady();
        }

        /// <summary>
        /// Saves at once, so the flag persists across sessions.
        /// </summary>
        public void DisableAdvertise()
        {
            _advDisabled = true;
            _dataService.SetBool(ADV_SAVE_KEY, _advDisabled);
            _dataService.Save();
        }

        /// <summary>
        /// A missing key means ads stay enabled.
        /// </summary>
        private void LoadDisabledAdvetise()
        {
            _advDisabled = false;
            if (!_dataService.Has(ADV_SAVE_KEY))
            {
                return;
            }
            
            _advDisabled = _dataService.GetBool(ADV_SAVE_KEY);
        }

        private void OnPause(bool current)
        {
            _currentPause = current;
        }
        
        private void SetPauseForIOS(bool pause)
        {
        }

        public void SetVolume(float value)
        {
            _audioMixer.SetFloat("Volume", value);
        }

        public float GetVolume()
        {
            _audioMixer.GetFloat("Volume", out var value);
            return value;
        }

        private void AdvSwitch(bool isAdvEnable)
        {
            _isAdvEnable = isAdvEnable;
        }

        public bool IsPaused { get; private set; }
        
        /// <summary>
        /// Polls once per step while a video request waits. It shows the video as soon as it is
        /// ready. After 6 whole seconds (integer division of ticks) it gives up with
        /// Result.NoAdvertise through OnComplete, so the caller still gets a callback.
        /// </summary>
        public void Step()
        {
            if (!_isWaitingVideo)
                return;

            if (IsVideoReady())
            {
                _isWaitingVideo = false;
                ShowReadyVideo();
            }
            else
            {
                var time = DateTime.Now.Ticks - _waitingVideoTime;
                if (time / TimeSpan.TicksPerSecond >= 6)
                {
                    _isWaitingVideo = false;
                    OnComplete(Result.NoAdvertise);
                }
            }
        }
        
        /// <summary>
        /// Allows at most three popups per day window. When more than 24 hours have passed since
        /// TimeStamp, the window restarts now with a count of 0; each call then increments and
        /// saves. Example: on first use TimeStamp is 0, so the window resets, the count becomes 1
        /// and the popup is allowed. The fourth call within the same day makes it 4 and returns
        /// false.
        /// </summary>
        private bool CanShowWindowVideoUnavailable()
        {
            var scene = SceneManager.GetActiveScene().name;
            if (scene == "GameOver")
            {
                return false;
            }

            var counter = new VideoUnavailableCounter();
            if (_dataService.Has(VIDEO_UNAVAILABLE_COUNTER))
            {
                counter = _dataService.GetObject<VideoUnavailableCounter>(VIDEO_UNAVAILABLE_COUNTER);
            }

            var lastTime = counter.TimeStamp;
            var currentTime = DateTime.Now.Ticks;
            var period = new TimeSpan(1, 0, 0, 0);
            if (currentTime > lastTime + period.Ticks)
            {
                counter.TimeStamp = DateTime.Now.Ticks;
                counter.Counter = 0;
            }

            ++counter.Counter;
            
            _dataService.SetObject(VIDEO_UNAVAILABLE_COUNTER, counter);
            _dataService.Save();
            
            return counter.Counter < 4;
        }
    }
}
