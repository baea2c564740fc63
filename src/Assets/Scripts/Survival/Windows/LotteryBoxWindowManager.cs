/*
 * Runs a lottery window whose prize list comes from the "LotteryBox" drop container, with a
 * cooldown stored on the current station. Each paid attempt (3 dublons, or a watched video) draws
 * one prize at random, and the prize leaves the list once the inventory accepts it. Step is polled
 * every 0.2 s: it updates the cost or close button, shows the countdown while the cooldown runs,
 * and rebuilds the full prize list once after the cooldown ends. Closing the window with no
 * cooldown running starts a new one. Show must run before Step, because Step reads the Data that
 * Show creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Advertising.Enums;
using Boxes;
using Containers.Models;
using Dublons.Signals;
using DefaultNamespace;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIView;
using DropContainers01.Resource;
using Things.Models;
using Construct.Controllers;
using Spreadsheets.Stepables;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Survival.Windows
{
    public class LotteryBoxWindowManager : AbstractWindowManager, IStepable
    {
        /// <summary>
        /// The stepper skips this window while its view is hidden or disabled.
        /// </summary>
        public bool IsPaused => !_view.isActiveAndEnabled;
        
        private readonly UILotteryBoxWindow _view;
        private readonly Transitions _transitions;
        private readonly StationManager _stationManager;
        private readonly LocalizationManager _localization;
        private readonly Items _items;
        private readonly AddItemGroup _addItems;
        private readonly DublonSignals _dublonSignals;
        private readonly AdvertiseShow _advertiseShow;
        private DropContainers01.Models.DropContainerModel _currentContainer;
        private BoxSetting _currentSetting;
        private string _availableThrough;
        private Data _data;
        /// <summary>
        /// Time.time at which Step next does work; it throttles the updates to one per
        /// _updatePeriod.
        /// </summary>
        private float _nextTimeUpdate;
        /// <summary>
        /// Counts prizes won since the prize list was last rebuilt; Refresh compares it with the
        /// number of setting costs.
        /// </summary>
        private int _currentReward;
        /// <summary>
        /// Stays true once the list has been rebuilt after a cooldown, so the rebuild happens only
        /// once; OnClose clears it when it starts the next cooldown.
        /// </summary>
        private bool _isRefresh;
        
        private string _textLocalized;
        private List<MainBoxPrizeOpenManager.PrizeForMainBox> _currentPrizes;
        private float _updatePeriod = 0.2f;

        public LotteryBoxWindowManager(UILotteryBoxWindow view, Transitions transitions, StationManager stationManager, LocalizationManager localization, BoxSettings boxSettings, Items items, AddItemGroup addItems, DublonSignals dublonSignals, AdvertiseShow advertiseShow, DropContainers containers) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _stationManager = stationManager;
            _localization = localization;
            _items = items;
            _addItems = addItems;
            _dublonSignals = dublonSignals;
            _advertiseShow = advertiseShow;
            // The container and the box setting are both looked up under the "LotteryBox" key.
            _currentContainer = containers.Get("LotteryBox");
            _currentSetting = boxSettings.Get("LotteryBox");
        }

        /// <summary>
        /// Between updates this returns at once; Refresh runs on every update, whether or not the
        /// cooldown is running.
        /// </summary>
        public void Step()
        {
            if (_nextTimeUpdate <= Time.time)
            {
                Refresh();
                if (_data.IsTimer())
                {
                    _view.SetTimer(GetTimer());
                }
                else 
                    if (!_isRefresh)
                    {
                        _currentPrizes = GetPrizes();
                        _currentReward = 0;
                        _isRefresh = true;
                        RefreshPrizes();
                        _view.DeactivateTimer();
                    }
                _nextTimeUpdate = Time.time + _updatePeriod;
            }
        }

        public override void Listen()
        {
            _textLocalized = _localization.Get("Window.Lottery.AvailableThrough");
            // The same OnOpen handler is bound to two view actions, so both of them charge
            // dublons.
            _view.Listen(OnClose, OnOpen, OnOpenVideo, OnOpen);
            _nextTimeUpdate = Time.time + _updatePeriod;
        }

        public override void Show()
        {
            // Data is created only on the first Show and is bound to the station that is current
            // at that moment.
            _data = _data ?? new Data(_stationManager.Current);
            // The prize list is built here only if it does not exist yet; after that, Step
            // rebuilds it.
            if (_currentPrizes == null)
            {
                _currentPrizes = GetPrizes();
                RefreshPrizes();
            }
            base.Show();
        }
        private void OnClose()
        {
            // The cooldown starts only when none is running, so closing during a cooldown does not
            // reset it.
            if (!_data.IsTimer())
            {
                _data.Start();
                _isRefresh = false;
            }
            _transitions.OnBack.Fire();
        }
        
        private void OnOpen()
        {
            _dublonSignals.DublonSubtract.Fire(3, OnDublonsEnough, null, "LotteryBox");
        }

        private void OnDublonsEnough()
        {
            // The integer Random.Range excludes its upper bound, so the index falls in 0 to
            // Count−1.
            int index = Random.Range(0, _currentPrizes.Count);
            MainBoxPrizeOpenManager.PrizeForMainBox prize = _currentPrizes[index];
            Cell prizeCell = new Cell();
            prizeCell.Put(prize.Item, prize.Count);
            Cell[] cell =
            {
                prizeCell
            };
            
            // The prize is granted only when the inventory reports enough space; the captured
            // index is then used to remove that prize.
            var data = new InventoryObserver.Data()
            {
                Cells = cell,
                OnSpaceEnough = () => OnEnoughSpace(index),
                Placement = "LotteryBox"
            };
            
            _addItems.Fire(data);
        }

        private void OnEnoughSpace(int index)
        {
            // The prize window opens before the entry is removed, so it gets the prize that was
            // drawn.
            _transitions.Prize.Fire(_currentPrizes[index]);
            _currentPrizes.RemoveAt(index);
            _currentReward++;
            RefreshPrizes();
        }

        private void OnOpenVideo()
        {
            _advertiseShow.ShowVideo("LotteryBox", OnVideo);
        }

        private void OnVideo(Result result)
        {
            // A successful video grants a draw without charging dublons; any other result does
            // nothing.
            if (result == Result.Success)
            {
                OnDublonsEnough();
            }
        }

        private void Refresh()
        {
            // While fewer prizes have been won than the setting has costs, the button shows a
            // price of 3; after that it becomes a close button.
            if (_currentReward < _currentSetting.Costs.Length)
            {
                _view.SetCost(3);
            }
            else
            {
                _view.SetClose();
            }
        }

        private void RefreshPrizes()
        {
            _view.SetPrizes(_currentPrizes);
        }

        private List<MainBoxPrizeOpenManager.PrizeForMainBox> GetPrizes()
        {
            var prizes = new List<MainBoxPrizeOpenManager.PrizeForMainBox>();
            foreach (var itemEntry in _currentContainer.Content.GetEntries())
            {
                // Each container entry becomes one prize with step −1, and OnClose is passed as
                // the prize's callback.
                var item = new MainBoxPrizeOpenManager.PrizeForMainBox(-1, _items.Get(itemEntry.Uid), itemEntry.Count, OnClose);
                prizes.Add(item);
            }
            return prizes;
        }
        private string GetTimer()
        {
            // Remaining seconds are formatted as hours, minutes and seconds and placed after the
            // localized label with one space between them.
            var timer = TimeUtil.GetHMSFromSecons(_data.GetTimer());
            return new StringBuilder(_textLocalized).Append(" ").Append(timer).ToString();
        }
        public class Transitions
        {
            public OnBack OnBack;
            public OpenSignal<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox> Prize;

            public Transitions(OnBack onBack, WindowsController windows)
            {
                OnBack = onBack;
                Prize = windows.Window<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox>();
            }
        }
        
        /// <summary>
        /// Wraps three entries of a station's data to keep the cooldown. The entries persist the
        /// cooldown start and length as DateTime ticks.
        /// </summary>
        public class Data
        {
            private readonly LongEntry _recipe;
            private readonly LongEntry _timestamp;
            private readonly LongEntry _duration;
            
            public Data(StationInstance instance)
            {
                // First throws if the station has no entry with the given key, so all three keys
                // must exist.
                _recipe = instance.Data.First(x => x.Key == "Recipie");
                _timestamp = instance.Data.First(x => x.Key == "Timestamp");
                _duration = instance.Data.First(x => x.Key == "Duration");
            }
            
            public int GetTimer()
            {
                // One tick is 100 ns, so dividing by 10,000,000 gives seconds. For example, a
                // duration of 36,000,000,000 ticks (one hour) started 600 s ago leaves 3000; once
                // expired, the value goes negative.
                return (int)((_duration.Value + _timestamp.Value - DateTime.Now.Ticks)/10000000);
            }
            
            public bool IsTimer()
            {
                return GetTimer()> 0;
            }

            public void Start()
            {
                // Stamps the current local time as the cooldown start and zeroes the recipe entry;
                // the duration is left as it is.
                _timestamp.Value = DateTime.Now.Ticks;
                _recipe.Value = 0;
            }
        }
    }
}
