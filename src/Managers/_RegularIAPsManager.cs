/*
 * Runs the bank panel: it lists goods and IAP items, buys goods through the market controller and
 * pays a rewarded-video bonus on a 120-second recharge. Tick advances the shared timer every
 * frame. Once the tutorial is done and the player is not at the anchor, Tick also publishes
 * through the free-coins signals whether the video bonus is ready. OnOpen restores the timer and
 * the video count from the data service; it runs at Initialize and whenever the view reports that
 * it is no longer paused. Purchase results come back through OnBuyComplete, which stops the
 * loading indicator and grants the rewards.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using Acme.Merchant;
using Advertising.Enums;
using DefaultNamespace;
using Dublons.Signals;
using Observer;
using Observer.Interfaces;
using Quests;
using Survival.GlobalMap.Data;
using Survival.ShowFreeCoins;
using Survival.Views.UIView;
using Other;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class RegularIAPsManager : IPanel, ITickable, IInitializable
    {
        private const string EVENT_COUNT_NAME = "game.bank.free.coins";
        private const string VIDEO_SHOW_COUNT_KEY = "Bank.Video.Show.Count";
        private const string VIDEO_TIMER_KEY = "iaps.video.timer";
        private const string EXIT_MANAGER_KEY = "iaps.manager.exit";
        private const int VIDEO_TIME_FULL_RESTORE = 120;
        private const int VIDEO_MAX_SHOW = 1;

        private readonly UIRegularIAPsPanel _view;
        private readonly List<Goods> _recipes;
        private readonly List<IAPItem> _iaps;

        private readonly GoodsDataBase _goods;
        private readonly MarketController _marketController;
        private readonly AdvertiseShow _advertise;
        private readonly Transitions _transitions;

        private readonly Loading _loading;
        private readonly DublonSignals _dublonSignals;
        private readonly IDataService _dataService;
        private readonly AnalyticsManager _analytics;
        private readonly ShowFreeCoinsManager.Set _setFreeCoins;
        private readonly ShowFreeCoinsManager.Hide _hideFreeCoins;
        
        /// <summary>
        /// Set after the first successful purchase and reset by Listen, so each opening of the
        /// panel grants purchase rewards and shows the done popup at most once.
        /// </summary>
        private bool _isOpen;
        private int _videoTimerFinish;
        private float _timer = 0;
        private float _saveTimer = 0;
        private int _videoShowCount = 0;
        private float _savePeriod = 1;
        private int _prevVideoTimerFinish = -1;
        private float _pauseTime = 0;
        private IObserverLite<Position> _playerPosition;

        public RegularIAPsManager(UIRegularIAPsPanel view, GoodsDataBase goods, IAPsDataBase iaps, MarketController marketController, 
            AdvertiseShow advertise, DublonSignals dublonSignals, IDataService dataService,
            Transitions transitions, AnalyticsManager analytics, ShowFreeCoinsManager.Set setFreeCoins,
            ShowFreeCoinsManager.Hide hideFreeCoins, ObserverManager observerManager, Loading loading)
        {
            _view = view;

            _goods = goods;
            _marketController = marketController;
            _advertise = advertise;
            _transitions = transitions;
            _loading = loading;
            _dublonSignals = dublonSignals;
            _dataService = dataService;
            _analytics = analytics;
            _setFreeCoins = setFreeCoins;
            _hideFreeCoins = hideFreeCoins;
            _playerPosition = observerManager.GetObserver<Position>("PlayerPosition");

            _recipes = goods.All.ToList();
            _iaps = iaps.GetAll().ToList();
        }
        
        public string Uid { get { return "RegularIAPs_old"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _view.SetRecipes(_recipes, _iaps);
        }
        
        public void Detach()
        {
            _view.Detach();
            _loading.Stop();

        }

        public void Listen()
        {
            _isOpen = false;
            
            _view.Listen(OnBuy,OnVideo,OnPause);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public void OnVideo()
        {
            _advertise.ShowVideo("bank", OnComplete);
        }

        private void OnPause(bool pause)
        {
            // Reloads the timer when the view reports a resume from pause, so time spent away
            // counts toward the recharge.
            if(!pause)
                OnOpen();
        }

        private void OnComplete(Result advertiseResult)
        {
            if (advertiseResult != Result.Success)
            {
                return;
            }
            // Spends a full charge: a timer at 120 drops to 0, so Tick reports the bonus as not
            // ready until the timer fills again.
            _timer -= 120;
            
            // The bonus amount is the first reward of the first goods item whose uid contains
            // coins_video.
            var recipe = _goods.All.ToList().Find(x => x.Uid.Contains("coins_video"));
            
            _dublonSignals.DublonAdd.Fire(recipe.Reward[0].Amount, "bank.video");
            
            _transitions.PurchaseDone.Fire(recipe);
            // Pre-increment, so the analytics event and the stored value both carry the new total.
            var param = new Dictionary<string, object> { { "count", ++_videoShowCount } };
            _analytics.Event(EVENT_COUNT_NAME, param);
                
            _dataService.SetInt(VIDEO_SHOW_COUNT_KEY, _videoShowCount);
        }

        private void OnBuy(Goods obj)
        {
            // The loading indicator is shown only when a connection is available; OnBuyComplete or
            // Detach stops it.
            if (!AdvertiseShow.NoInternet())
            {
                _loading.Run();
            }
            _marketController.Buy(obj, OnBuyComplete);
        }
        
        private void OnFail()
        {
            _loading.Stop();
        }

        private void OnBuyComplete(Goods obj, Response response)
        {
            if (response != Response.Ok)
            {
                OnFail();
                return;
            }
            _loading.Stop();
            if (!_isOpen)
            {
                foreach (var reward in obj.Reward)
                {
                    // Only rewards of the nuclear_coins product add dublons, and each such reward
                    // also disables advertising.
                    if (reward.Product.Uid.Equals("nuclear_coins"))
                    {
                        _dublonSignals.DublonAdd.Fire(reward.Amount, "bank.purchase");
                        _advertise.DisableAdvertise();
                    }
                }

                _transitions.PurchaseDone.Fire(obj);
                _isOpen = true;
            }
        }

        public void Tick()
        {
            _timer += Time.deltaTime;
            if (_timer > 120)
            {
                _timer = 120;
            }
            // Yields 0 until the timer reaches the 120 cap and 1 at the cap. For example, 119.9
            // gives (int)0.999 = 0 and 120 gives 1, which matches the maximum of 1 sent below.
            _videoTimerFinish = (int)((_timer / 120) * 1);

            if (EventQuestStarter.TutorialDone && _playerPosition.Value != Position.ToAnchor) 
            {
                _setFreeCoins.Fire(_videoTimerFinish, 1);
            }
            else
            {
                _hideFreeCoins.Fire();
            }
        }

        private void OnOpen()
        {
            // A stored value of 0 is treated as a full charge.
            _timer = _dataService.GetFloat(VIDEO_TIMER_KEY);
            if (_timer == 0)
            {
                _timer = 120;
            }
            long timeOut = _dataService.GetLong(EXIT_MANAGER_KEY);
            // Adds the whole seconds elapsed since the stored exit moment. DateTime ticks are 100
            // ns, so 10,000,000 ticks make one second, and the long division drops any fraction;
            // 35 seconds away adds 35 to the timer before the clamp.
            _timer += ((System.DateTime.Now.Ticks - timeOut) / 10000000); 

            if (_timer > 120)
            {
                _timer = 120;
            }
            
            // Here the field holds whole seconds of charge rather than the 0/1 ready flag; the
            // next Tick recomputes it as the flag.
            _videoTimerFinish = (int)(_timer / 1);

            _videoShowCount = _dataService.GetInt(VIDEO_SHOW_COUNT_KEY);
        }
        
        public void Initialize()
        {
            OnOpen();
        }

        /// <summary>
        /// Wraps the window controller's signal that opens the purchase-done popup for a given
        /// goods item.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PurchaseDonePopupManager, Goods> PurchaseDone;

            public Transitions(WindowsController window)
            {
                PurchaseDone = window.Window<PurchaseDonePopupManager, Goods>();
            }
        }
    }
}
