/*
 * Fills and shows the game-over statistics window. It reads the day count from the data service
 * and two counters from StatisticsManager, and chooses a heading and subheading from the player's
 * recorded cause of death. The next button hides the view and then opens the respawn window
 * through the Transitions signal. The three values are passed to the view in a fixed order (days,
 * kills, resources), and the view reads them by index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Localization.Core;
using Garmerix;
using LoadLevelManager;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

#region

#endregion

namespace Survival.GameOver
{
    /// <summary>
    ///     Statistics window manager.
    /// </summary>
    public class StatisticsWindowManager : AbstractWindowManager
    {
        #region Fields

        private readonly StatisticsWindowView _view;

        private readonly LocalizationManager _localization;

        private readonly StatisticsManager _statisticsManager;
        private readonly AnalyticsManager _analytics;
        private readonly LevelManager _levelManager;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsRaft _analyticsRaft;

        private readonly Transitions _transitions;

        private readonly IDataService _dataService;

        private PlayerJson _player;
        #endregion

        #region Constructors
        public StatisticsWindowManager(StatisticsWindowView view,
            LocalizationManager localization,
            StatisticsManager statisticsManager,
            AnalyticsManager analytics,
            LevelManager levelManager,
            PlayerManager playerManager, AnalyticsRaft analyticsRaft,
            Transitions transitions,
            IDataService dataService)
            : base(view)
        {
            _view = view;

            _localization = localization;

            _statisticsManager = statisticsManager;
            _analytics = analytics;
            _levelManager = levelManager;
            _playerManager = playerManager;
            _analyticsRaft = analyticsRaft;

            _transitions = transitions;

            _dataService = dataService;
        }
        #endregion

        #region Methods

        public override void Show()
        {
            List<long> statistic = new List<long>();

            _player = _playerManager.GetPlayerJson();

            

            // The stored day count minus one, so a missing key (default 1) shows 0 days.
            int day = _dataService.GetInt("days.in.game", 1) - 1;
            double enemyKills = _statisticsManager
                .Get("player.enemyKills");
            double resourceRecieved = _statisticsManager
                .Get("resource.collected.all");
            statistic.Add(day);
            // The cast truncates the counters to whole numbers: 12.7 becomes 12.
            statistic.Add((long) enemyKills);
            statistic.Add((long) resourceRecieved);

            string deathUid = _player.Death;
            string deathReason = _localization.Get("GameOver.Reason",deathUid);

            // Enemy deaths get a weapon hint, and hunger or thirst gets an exhaustion note. Any
            // other cause leaves the subheader as it was.
            if (deathUid == "Zombie" || deathUid == "Crab" || deathUid == "Spider" || 
                deathUid == "SpittingSpider" || deathUid == "SpiderTutorial")
            {
                string deathSubheader = _localization.Get("GameOver.WeaponHint");
                _view.SetSubheader(deathSubheader);
            }
            else if (deathUid == "Hunger" || deathUid == "Thirst")
            {
                string deathSubheader = _localization.Get("GameOver.Exhausted");
                _view.SetSubheader(deathSubheader);
            }

            if (deathUid == "SpiderTutorial")
            {
                _analyticsRaft.OnDeathInTutorial();
            }

            // Upper-casing with the invariant culture gives the same result on any device locale.
            _view.SetHeading(deathReason.ToUpper(CultureInfo.InvariantCulture));

            _view.Show(statistic.ToArray());
            // The view is filled before the base window is shown.
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnNext);
        }

        private void OnNext()
        {
            // Unlistening before the hide starts means clicks during the 0.5 s hide do nothing.
            _view.Unlisten();
            // The signal is passed as the completion callback, so the respawn window opens only
            // after the hide finishes.
            _view.Hide(_transitions.Respawn.Fire);
        }

        private static void RateUs()
        {
        }
        #endregion
        /// <summary>
        ///     Statistics window manager transitions.
        /// </summary>
        public class Transitions
        {
            /// <summary>
            /// Resolved once in the constructor from the windows controller; firing it opens the
            /// respawn window.
            /// </summary>
            public readonly OpenSignal<RespawnWindowManager> Respawn;

            [Inject]
            public Transitions(WindowsController window)
            {
                Respawn = window.Window<RespawnWindowManager>();
            }
        }
    }
}
