/*
 * Shows the countdown while the boat travels and offers ways to finish the trip early. SetTimer
 * fixes the arrival time in real seconds. Until stopped, Update refreshes the speed-up cost, shows
 * the speed-up buttons while the cost is above zero, prints minutes and seconds, and calls Close
 * at zero. Every speed-up path ends in Close, which stops updates and either closes at once or,
 * for a fast trip, shows a go button that closes the window. Listen must run before use, and
 * CloseWindow invokes its callback once, hides the window and unlistens.
 */
using Acme.Analytics;
using Acme.Gui;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Garmerix;
using DefaultNamespace;
using Dublons.Signals;
using InteractableInterface.Signals;
using Plugins.Extensions.Acme.Utils;
using Quests;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Islands.View.Windows.View
{
    public class SwimIslandWindow : MonoBehaviour
    {
        [SerializeField] private GameObject _body;
        [SerializeField] private Text _time;
        [Header("Ускорение")]
        [SerializeField] private UISimpleButton _videoAcc;
        [SerializeField] private UISimpleButton _coinsAcc;
        [SerializeField] private UISimpleButton _freeAcc;
        [SerializeField] private UISimpleButton _goIsland;
        [SerializeField] private Text _textCost;
        [Inject] private LocalizationManager _localization;
        [Inject] private AdvertiseShow _advertise;
        [Inject] private Boat _boat;
        [Inject] private AnalyticsManager _analytics;
        [Inject] private AnalyticsRaft _analyticsRaft;
        [Inject] private PlayerManager _player;
        [Inject] private DublonSignals _dublonsSignals;
        [Inject] private UpdateInterfaceTree _updateTree;
        private System.Action _onClose;
        private bool _isFastMovedOnIsland;

        private float _timeSwim;
        private float _pauseTime;
        private int _costAcceleration;
        private bool _stop;
        

        public void SetTimer(int time)
        {
            // Stored as an absolute time, so it can be compared with realtimeSinceStartup every
            // frame.
            _timeSwim = time + Time.realtimeSinceStartup;

            // The body is shown only for trips longer than 10 seconds.
            _body.SetActive(time > 10);
        }

        public void SetFastMoved(int time)
        {
            // A trip under 2 seconds counts as fast: Close then leaves the window open behind the
            // go button.
            _isFastMovedOnIsland = time < 2;
        }

        private void Update()
        {
            if (_stop) return;
            
            GetCost();
            
            _videoAcc.gameObject.SetActive(_advertise.IsVideoReady() && _costAcceleration > 0);
            _coinsAcc.gameObject.SetActive(TutorDone() && _costAcceleration > 0);
            // Coins are offered after the tutorial and the free speed-up before it, each only
            // while the cost is positive.
            _freeAcc.gameObject.SetActive(!TutorDone() && _costAcceleration > 0);

            // Example: 125.7 seconds left gives intSec 125, shown as "02:05".
            var intSec = (int) (_timeSwim - Time.realtimeSinceStartup);

            if (intSec < 0) intSec = 0;

            var minutes = intSec / 60;

            var seconds = intSec % 60;

            _time.text = minutes.ToString("D2") + ":" + seconds.ToString("D2");

            if (intSec == 0) Close();
        }
        
        private bool TutorDone()
        {
            return EventQuestStarter.TutorialDone;
        }

        public void Pause()
        {
            _pauseTime = Time.realtimeSinceStartup;
        }

        public void Resume()
        {
            // Pushes arrival later by the paused span: paused at 100 and resumed at 130 with
            // arrival at 150 gives 180.
            _timeSwim = Time.realtimeSinceStartup - _pauseTime + _timeSwim;
        }
        
        private void Start()
        {
            transform.parent = FindObjectOfType<UIHudController>().transform;
        } 

        private void GetCost()
        {
            _costAcceleration = Cost.GetInt(_timeSwim - Time.realtimeSinceStartup);
            
            _textCost.text = _costAcceleration.ToString();
        }

        public void Listen(System.Action onClose)
        {
            _onClose = onClose;
            _videoAcc.Listen(OnVideo);
            _coinsAcc.Listen(OnCoins);
            _freeAcc.Listen(OnFree);
            _goIsland.gameObject.SetActive(false);
            _goIsland.Listen(CloseWindow);
            
            // Re-enables Update after an earlier Close set _stop.
            _stop = false;
            
            // The interface tree update signal fires one second after listening.
            DG.Tweening.DOVirtual.DelayedCall(1, () =>
            {
                _updateTree.Fire();
            });
        }

        private void OnFree()
        {
            _analyticsRaft.OnTutorialEvent("island.travel.speedup");
            _analyticsRaft.OnIslandSpeedup("free");
            Close();
        }

        private void OnCoins()
        {
            // Does nothing while the player's dublons are below the current cost.
            if (_player.GetPlayerJson().Dublon < _costAcceleration) return;

            _analytics.Event("coin.button.click");

            if (!TutorDone())
            {
                _analyticsRaft.OnTutorialEvent("island.travel.speedup");
            }

            _analyticsRaft.OnIslandSpeedup("coins");
            // Close is passed as the callback of the dublon subtraction.
            _dublonsSignals.DublonSubtract.Fire(_costAcceleration, Close, null, "island_travel");
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("travel", OnComleteVideo, null);
        }

        private void OnComleteVideo(Result result)
        {
            // Only a finished video speeds up the trip; other results leave the window as it is.
            if (result != Result.Finished) return;

            _analyticsRaft.OnIslandSpeedup("video");
            Close();
        }

        private void Close()
        {
            _stop = true;

            // For a normal trip the window closes here.
            if (!_isFastMovedOnIsland)
            {
                CloseWindow();
            }

            // The rest still runs after CloseWindow. The first Close hides the coin and video
            // buttons, shows the go button and reports completion. A later Close finds the go
            // button active and skips this.
            if (_goIsland.gameObject.activeSelf) return;
            _coinsAcc.gameObject.SetActive(false);
            _videoAcc.gameObject.SetActive(false);
            _goIsland.gameObject.SetActive(true);
            _analyticsRaft.OnIslandComplete();
        }

        private void CloseWindow()
        {
            _onClose?.Invoke();
            // Cleared after invoking, so the callback runs at most once for each Listen.
            _onClose = null;

            this.gameObject.SetActive(false);
            
            Unlisten();
        }
     
        public void Unlisten()
        {
            _onClose = null;

            if (_videoAcc != null)
            {
                _videoAcc.Unlisten();
            }

            if (_coinsAcc != null)
            {
                _coinsAcc.Unlisten();
            }

            if (_goIsland != null)
            {
                _goIsland.Unlisten();
            }
        }
    }
}
