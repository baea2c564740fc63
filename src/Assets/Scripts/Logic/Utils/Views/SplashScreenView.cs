/*
 * Splash screen that, on Start, sends session analytics, updates the saved launch counters and the
 * stored game version, and shows the version label. Its slider then fills with elapsed time, and
 * once the pause has passed Update loads the Map scene a single time.
 */
using Acme.Analytics;
using Statistics;
using Statistics.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Acme.Cloud.DataService.Interfaces;
using Survival.Controllers;
using Acme.Localization.Controllers;
using Garmerix;

namespace Survival.Views
{
    public class SplashScreenView : MonoBehaviour
    {
        [SerializeField]
        private Text _labelVersion;
        [SerializeField]
        private Slider _loader;
        [SerializeField]
        private float _pause = 0.1f;

        private float _time;
        private float _fill;

        private const string SAVE_VERSION = "save.version.game";

        [Inject]
        private AnalyticsManager _analitics;
        [Inject]
        private StatisticsManager _statistics;
        [Inject]
        private LoadLevelManager.LevelManager _levelManager;
        [Inject]
        private LocalizationManager _localization;
        [Inject]
        private PlayerManager _playerManager;
        [Inject]
        private StatisticsAdd _statisticsAdd;
        [Inject]
        private IDataService _dataService;
        [Inject]
        private AnalyticsRaft _analyticsRaft;

        private void Start()
        {
            // A new player gets the session start event as well as the continue event sent on
            // every launch.
            if (_playerManager.IsNewPlayer)
                _analitics.Event("game.session.start");

            _analitics.Event("game.session.continue");

            _time = Time.time;
            _analyticsRaft.SplashScreenStart();

            // The slider maximum equals the pause, so the bar fills as the scene switch
            // approaches.
            _loader.maxValue = _pause;
            _loader.value = 0;

            _analyticsRaft.PlayerInGameRetention();

            _labelVersion.text = string.Format(_localization.Get("GameOver", "Version", false), Application.version);

            // The first launch stores 0; each later one adds 1.
            if (!_dataService.Has(SpecialOfferModul.SpecialOfferStarter.GAME_STARTED_COUNT))
            {
                _dataService.SetInt(SpecialOfferModul.SpecialOfferStarter.GAME_STARTED_COUNT, 0);
            }
            else
            {
                _dataService.SetInt(SpecialOfferModul.SpecialOfferStarter.GAME_STARTED_COUNT, _dataService.GetInt(
                    SpecialOfferModul.SpecialOfferStarter.GAME_STARTED_COUNT) + 1);
            }

            _statisticsAdd.Fire("player.gameStart", 1);

            // The interstitial counter is reset only when it already exists.
            if (_dataService.Has("show.count.interstitial"))
            {
                _dataService.SetInt("show.count.interstitial", 0);
            }

            CheckUpdateGame();
        }

        private void CheckUpdateGame()
        {

            // A stored version that differs from the running one marks an update and keeps the old
            // version; otherwise the flag is No. Either way the current version is saved.
            if (_dataService.Has(SAVE_VERSION) && _dataService.GetString(SAVE_VERSION) != Application.version)
            {
                _playerManager.IsGameUpdate = Application.version;
                _playerManager.OldVersion = _dataService.GetString(SAVE_VERSION);
                _dataService.SetString(SAVE_VERSION, Application.version);
            }
            else
            {
                _playerManager.IsGameUpdate = "No";
                _dataService.SetString(SAVE_VERSION, Application.version);
            }
        }

        private void Update()
        {
            _loader.value = _fill += Time.deltaTime;

            if (Time.time - _time > _pause)
            {
                _levelManager.LoadScene("Map");
                // Disabling stops Update, so the scene load is requested once.
                enabled = false;
            }
        }
    }
}
