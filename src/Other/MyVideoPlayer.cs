/*
 * Plays an intro video with a skip button at most AMOUNT_SHOW times across sessions, counting
 * plays in the data service under SAVE_KEY. ShowVideo either calls the end callback right away or
 * starts playback. Playback ends through the skip button or when Update sees it stop. Both routes
 * go through EndShow, which shows the splash image, saves the incremented count and calls the
 * callback.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.Video;
using Zenject;

namespace Other
{
    [RequireComponent(typeof(VideoPlayer))]
    public class MyVideoPlayer : MonoBehaviour
    {
        [SerializeField]
        private UISimpleButton _skipButton;
        
        [SerializeField]
        private GameObject _splashImage;

        
        private VideoPlayer _videoPlayer;
        [Inject] IDataService _dataService;

        public const string SAVE_KEY = "my.video.showed";
        
        private const int AMOUNT_SHOW = 1;
        
        private bool _startPlay;
        private Action _onEnd;

        private void Awake()
        {
            _videoPlayer = GetComponent<VideoPlayer>();
        
            _videoPlayer.targetCamera.enabled = false;
        
            _skipButton.gameObject.SetActive(false);
            _splashImage.SetActive(false);
        }

        public void ShowVideo(Action onEnd = null)
        {
            // Skips when the stored Save.Version string equals a fixed value or the saved count
            // has reached AMOUNT_SHOW; with AMOUNT_SHOW 1, any earlier finished or skipped play
            // means a skip.
            if (_dataService.GetString("Save.Version").Equals("1.45") || (_dataService.Has(SAVE_KEY) && _dataService.GetInt(SAVE_KEY) >= AMOUNT_SHOW))
            {
                onEnd?.Invoke();
                return;
            }
            
            _onEnd = onEnd;
            _skipButton.gameObject.SetActive(true);
            _skipButton.Listen(EndShow);
            _videoPlayer.targetCamera.enabled = true;
            
            _videoPlayer.Play();

            
        }

        private void Update()
        {
            if (_videoPlayer.isPlaying)
            {
                _startPlay = true;
                return;
            }

            // _startPlay is set only after the player has reported playing, so frames before
            // playback begins are not taken as the end.
            if (_startPlay && _videoPlayer.isPlaying == false)
            {
                EndShow();
            }
        }

        private void EndShow()
        {
            _splashImage.SetActive(true);
            _skipButton.Unlisten();
            _skipButton.Deactivate();
            _videoPlayer.targetCamera.enabled = false;
            _videoPlayer.Stop();
            // Reset so Update does not call EndShow again after a skip.
            _startPlay = false;
            IncShow();
            
            _onEnd?.Invoke();        
        }

        /// <summary>
        /// Reads with default 0, so the first completed show stores 1, and saves immediately.
        /// </summary>
        private void IncShow()
        {
            var showAmount = _dataService.GetInt(SAVE_KEY, 0);
            showAmount++;
            _dataService.SetInt(SAVE_KEY, showAmount);
            _dataService.Save();
        }
    }
}
