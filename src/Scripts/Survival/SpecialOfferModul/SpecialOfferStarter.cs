/*
 * Declares the state used for starting the special offer: save keys, a 2.5-second show delay, a
 * cap of 10 show days, injected services and a timer. DailyShow is a serializable list of
 * day-and-month dates, and IsTodayShow reports whether the current local date appears in it. The
 * comparison uses only Day and Month.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Garmerix;
using Acme.Utils;
using DefaultNamespace.NewYear;
using Installers;
using Quests.Signals;
using Save;
using Statistics;
using Construct.Replace.Signals;
using UnityEngine;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferStarter
    {
        public class Transitions
        {
            public readonly OpenSignal<NewYearWindowManager> NewYear;

            public Transitions(WindowsController window)
            {
            }
        }
        
        public static string GAME_STARTED_COUNT = "game.started.count";

        public static string OFFER_PURCHASED = "specialoffer.purchased";
        private const float DELAY_BEFORE_SHOW = 2.5f;
        private const int MAX_DAY_SHOW = 10;
        private const string DAILY_SAVE = "daily.specialoffer";
        private const string SHOW_SAVE = "new.year.sequence";

        [Serializable]
        private class DailyShow
        {
            public System.Collections.Generic.List<Date> Days = new System.Collections.Generic.List<Date>();

            public bool IsTodayShow()
            {
                // new Date() captures today's local day and month, and the year is ignored, so a
                // record for 5 March matches 5 March of any year. A null Days list counts as not
                // shown instead of throwing.
                var now = new Date();
                return Days != null &&
                       Days.Exists(x => x.Day == now.Day && x.Month == now.Month);
            }
        }

        [Serializable]
        private class Date
        {
            public int Day;
            public int Month;

            public Date()
            {
                Day = DateTime.Now.Day;
                Month = DateTime.Now.Month;
            }
        }

        private DailyShow _dailyShow = new DailyShow();

        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly SpecialOfferIconManager _specialOfferIconManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly QuestStepStart _questStart;
        private readonly ReplaceSignals _replaceSignals;
        private readonly StatisticsManager _statistics;

        private int _specialOfferTimer;

        private enum CheckType
        {
            Window,
            Button
        }
    }
}
