/*
 * Runs the superbox offer window. Show lists rare prizes drawn from the superbox container, loads
 * the stored cooldown timestamp and pauses the game until Hide or Close. While the window is
 * shown, Step compares that timestamp with the clock on each step to enable the open button or
 * display the remaining time. The box can be opened free, for five dublons, or with a video, and
 * each successful path goes back and opens the prize receiver window. Open sets the window type,
 * which Step and the video callback read and which defaults to Ordinary.
 */
using System;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using Dublons.Signals;
using DropContainers01;
using DropContainers01.Resource;
using GameAnalyticsSDK;
using ModernShop.Cells;
using Quests;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Views;
using Things.Models;
using Acme.Utils;
using UnityEngine;

namespace Survival.Windows
{
    public class SuperboxManager : AbstractWindowManager, IPopUp, IStepable, IOpen<SuperboxManager.SuperboxWindowValue> 
    {        
        private const int BLOCKED_TIME = 1;

        private readonly SuperboxWindow _view;
        private readonly OnBack _onBack;
        private readonly AdvertiseShow _advertise;
        private readonly IDataService _dataService;
        private readonly DropContainers _containers;
        private readonly Items _itemsDb;
        private readonly Transitions _transitions;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly DublonSignals _dublonSignals;
        private readonly PauseSettings _pauseSettings;

        /// <summary>
        /// Cooldown end in DateTime ticks, read from "save.timer.superbox" on each Show. A value at
        /// or before now enables the open button.
        /// </summary>
        private long _timer;
        /// <summary>
        /// True between Show and Hide; Step does nothing while it is false.
        /// </summary>
        private bool _show;
        /// <summary>
        /// Stays Ordinary until Open supplies another value.
        /// </summary>
        private SuperboxWindowValue _value = new SuperboxWindowValue(TypeSuperbox.Ordinary);

        public SuperboxManager(SuperboxWindow view, OnBack onBack, AdvertiseShow advertise, IDataService dataService,
            DropContainers containers, Items itemsDb, Transitions transitions, StatisticsAdd statisticsAdd,
            DublonSignals dublonSignals, PauseSettings pauseSettings) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _advertise = advertise;
            _dataService = dataService;
            _containers = containers;
            _itemsDb = itemsDb;
            _transitions = transitions;
            _statisticsAdd = statisticsAdd;
            _dublonSignals = dublonSignals;
            _pauseSettings = pauseSettings;
        }

        public override void Show()
        {
            var prizes = _containers.GetRarePrizesFromContainer(TypeDropContainers.SuperBox, 3, 10);
            var things = new ModernShopView.Thing[prizes.Count];
            for (int i = 0; i < prizes.Count; i++)
            {
                // Each prize is paired with its item from the item database and its quantity for
                // the view.
                things[i] = new ModernShopView.Thing(_itemsDb.Get(prizes[i].Item), prizes[i].Quantity);
            }
            _view.Refresh(things);
            _timer = _dataService.GetLong("save.timer.superbox");
            // Pause is turned on before the base show; Hide and OnClose turn it off again.
            _pauseSettings.Fire(true);
            base.Show();
            _show = true;
        }

        public override void Hide(Action onComplete)
        {
            base.Hide(onComplete);
            _show = false;
            _pauseSettings.Fire(false);
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOpen, OnGo, OnFree, OnDublon);
        }

        private void OnDublon()
        {
            // Charges 5 dublons and runs OnFree on success. No failure callback is passed.
            _dublonSignals.DublonSubtract.Fire(5, OnFree, null, "superbox");
        }
        
        private void OnFree()
        {
            _onBack.Fire();
            _transitions.PrizeReceiver.Fire();
        }
        
        private void OnGo()
        {
            _onBack.Fire();
            _onBack.Fire();
            _transitions.Quests.Fire(new QuestsManager.OpenQuestPanelValue(QuestManager.IsNowSuperboxQuestActive.Uid));
        }

        private void OnOpen()
        {
            // Complete treats the video as successful whenever CytarenSdk calls it back.
            CytarenSdk.PlayVideo(Complete);
            
        }
        
        private void Complete()
        {
            OnCompleteVideo(Advertising.Enums.Result.Success);
        }

        private void OnCompleteVideo(Advertising.Enums.Result obj)
        {
            if (obj != Advertising.Enums.Result.Success)
                return;
            // Only the Ordinary type starts the cooldown and counts the WatchVideoSuperbox
            // statistic. Other types only run their OnVideoCompleted callback, if one was set,
            // before the prize window opens.
            if (_value.Type == TypeSuperbox.Ordinary) {
                SetDailyTimer();
                _statisticsAdd.Fire("WatchVideoSuperbox");
            }
            _value.OnVideoCompleted?.Invoke();
            _onBack.Fire();
            _transitions.PrizeReceiver.Fire();
        }

        private void SetDailyTimer()
        {
            // The cooldown is one hour: the stored value is now plus 36,000,000,000 ticks, which
            // is 3,600 seconds at 10,000,000 ticks per second.
            var totalticks = TimeSpan.FromHours(1).Ticks;
            var ticks = DateTime.Now.Ticks + totalticks;
            _dataService.SetLong("save.timer.superbox", ticks);
            ModerShopSuperBoxCellView.NeedRefresh = true;
        }

        private void OnClose()
        {
            // Unpauses before going back.
            _pauseSettings.Fire(false);
            _onBack.Fire();
        }

        public bool IsPaused { get; private set; }

        public void Step()
        {
            if (!_show) return;
            // Remaining time in ticks. The open button is enabled once it reaches zero or goes
            // negative.
            var timer = _timer - DateTime.Now.Ticks;
            _view.ShowOpenButton(_value.Type, timer <= 0, TimeUtil.GetHMSFromSecons(timer));
        }

        public void Open(SuperboxWindowValue value)
        {
            // Stores the value for Step and OnCompleteVideo and switches the view layout to its
            // type.
            _value = value;
            _view.SetWindowByType(value.Type);
        }

        public enum TypeSuperbox
        {
            Ordinary,
            Free,
            Go,
            Chest,
        }

        /// <summary>
        /// Argument for Open: the window type and an optional callback that runs after a successful
        /// video.
        /// </summary>
        public class SuperboxWindowValue
        {
            public TypeSuperbox Type;
            public Action OnVideoCompleted;

            public SuperboxWindowValue(TypeSuperbox type)
            {
                Type = type;
                OnVideoCompleted = null;
            }
            public SuperboxWindowValue(TypeSuperbox type, Action onVideoCompleted)
            {
                Type = type;
                OnVideoCompleted = onVideoCompleted;
            }
        }
        
        public class Transitions
        {
            public readonly OpenSignal<SuperboxReceivePrizeManager> PrizeReceiver;
            public readonly OpenSignal<QuestsManager, QuestsManager.OpenQuestPanelValue> Quests;

            public Transitions(WindowsController windows)
            {
                PrizeReceiver = windows.Window<SuperboxReceivePrizeManager>();
                Quests = windows.Window<QuestsManager, QuestsManager.OpenQuestPanelValue>();
            }
        }
    }
}
