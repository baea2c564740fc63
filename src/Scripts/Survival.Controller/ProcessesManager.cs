/*
 * Limits how many timed processes can run at once and persists that state through the data
 * service. Each process is a game timer whose id is stored in Data. Count tracks running processes
 * against Max slots. Extra slots are bought with dublons, and each bought slot lasts as long as
 * its own timer. When any timer ends, a purchased slot it belongs to is removed and a process it
 * belongs to is released. Every change saves and refreshes the status bar. Shark attacks are timed
 * so the elapsed seconds can be applied to running process timers afterward.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Gui.Widgets.UI;
using Acme.Utils;
using Garmerix;
using Observer;
using Observer.Interfaces;
using Survival.Controllers.Processes.Windows.NeedMore;
using Survival.Controllers.Windows;
using Survival.Controllers.Windows.NeedMore;
using Survival.Views.Panels;
using Survival.Widgets.UI.Map;
using Survival.Windows;
using UnityEngine;
using Zenject;
using Dublons.Signals;
using static CytarenSdk;
using ModestTree;

namespace Survival.Controllers
{
    public class ProcessesManager : IInitializable, ILateDisposable
    {
        /// <summary>
        /// Storage key for the serialized Data record.
        /// </summary>
        private const string SAVE_CURRENT = "data.processes";
        
        private readonly IDataService _dataService;
        private readonly GameTimer _gameTimer;
        private readonly Installers.EndGameTimer _endGameTimer;
        private readonly UIHudStatusBar _statusBar;
        private readonly ProcessesSettings _settings;
        private readonly Transitions _transitions;
        private readonly SharkAttacked _sharkAttacked;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly DublonSignals _dublonSignals;
        private readonly IObserverLite<bool> _observableIsUseActivity;
        private readonly OnBack _onBack;
        private readonly BankManager _bankManager;
        
        private Data _data;
        /// <summary>
        /// Timer index chosen in BuyProcess, read later by the OnEnough purchase callback.
        /// </summary>
        private int _index;
        /// <summary>
        /// Seconds at which the current shark attack began; 0 means none is being timed.
        /// </summary>
        private long _currentTime;
        
        public ProcessesManager(IDataService dataService,
            GameTimer gameTimer,
            Installers.EndGameTimer endGameTimer,
             UIHudStatusBar statusBar,
            ProcessesSettings settings,
            ObserverManager observerManager,
            DublonSignals dublonSignals,
            OnBack onBack,
            BankManager bankManager,
            Transitions transitions,
            SharkAttacked sharkAttacked,
            AnalyticsRaft analyticsRaft)
        {
            _dataService = dataService;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _statusBar = statusBar;
            _settings = settings;
            _transitions = transitions;
            _sharkAttacked = sharkAttacked;
            _analyticsRaft = analyticsRaft;
            _dublonSignals = dublonSignals;
            _onBack = onBack;
            _bankManager = bankManager;
            // Load runs before the observer is fetched because it needs only the data service,
            // settings and status bar.
            Load();
            _observableIsUseActivity = observerManager.GetObserver<bool>("UseActivity");
        }

        private bool _isUseActivity => _observableIsUseActivity.Value;

        /// <summary>
        /// Zenject calls Initialize and LateDispose in pairs, attaching and removing the timer,
        /// shark and status bar listeners.
        /// </summary>
        public void Initialize()
        {
            _endGameTimer.Listen(OnEndTimer);
            _sharkAttacked.Listen(OnSharkAttacked);
            _statusBar.ListenButtonProcesses(ShowNeedMore, OnBank, OnBankForMoney, OnVideoForDublons);
        }
        
        public void LateDispose()
        {
            _endGameTimer.Unlisten(OnEndTimer);
            _sharkAttacked.Unlisten(OnSharkAttacked);
            _statusBar.Unlisten();
        }

        /// <summary>
        /// Full when running processes reach the slot count. For example, Count 3 with Max 3 is
        /// full.
        /// </summary>
        public bool IsLimit()
        {   
            D.Log("[ProcessesManager.IsLimit] islimit=" + (_data.Count >= _data.Max));
            
            return _data.Count >= _data.Max;
        }

        /// <summary>
        /// Each call takes one slot and starts a game timer whose id identifies the process. The
        /// remaining time of every process is then logged.
        /// </summary>
        public bool StartProcess(float time)
        {
            D.Plain("Start Process").Blue.Italic.Log();
            if (IsLimit())
            {
                ShowNeedMore();
                return false;
            }
            
            _data.Count++;
            int id = _gameTimer.Start(time, false, false);
            _data.ProcessesIds.Add(id);
            Save();
            for (int i = 0; i < _data.ProcessesIds.Count; i++)
            {
                float timer =_gameTimer.GetRemainingTime(_data.ProcessesIds[i]);
                Debug.Log("timer=" + timer);
            }
            
            return true;
        }

        /// <summary>
        /// Ignored while the UseActivity observer is true. Shows the first window if no slot was
        /// bought, otherwise the second.
        /// </summary>
        public void ShowNeedMore()
        {
            if (_isUseActivity) return;

            _analyticsRaft.NeedProcessesWindow();
            if (_data.PurchasedIds.IsEmpty())
            {
                _transitions.NeedMore.Fire();
            }
            else
            {
                _transitions.NeedMore2.Fire();
            }
        }

        /// <summary>
        /// Matches a process whose remaining time lies within 2 of the given time. For example,
        /// time 60 matches 58 to 62. It stops the timer and releases only the first match.
        /// </summary>
        public void RemoveProcessByTime(float time)
        {
            for (int i = 0; i < _data.ProcessesIds.Count; i++)
            {
                float timer =_gameTimer.GetRemainingTime(_data.ProcessesIds[i]);
                for (int durrence = 0; durrence < 3; durrence++)
                {
                    if (timer >= time - durrence && timer <= time + durrence)
                    {
                        _gameTimer.StopTimer(_data.ProcessesIds[i]);
                        RemoveProcess(_data.ProcessesIds[i]);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Stops every process timer and resets the count. Purchased slots and Max are left as they
        /// are.
        /// </summary>
        public void RemoveAllProcesses()
        {
            D.Plain("[ProcessManager] Clear All Processes").Blue.Bold.Log();
            for (int i = 0; i < _data.ProcessesIds.Count; i++)
            {
                _gameTimer.StopTimer(_data.ProcessesIds[i]);
            }
            _data.ProcessesIds.Clear();
            _data.Count = 0;
            Save();
        }

        /// <summary>
        /// If no process matches remainingTime, a new process is still added, so Count grows by
        /// one.
        /// </summary>
        public void DecreaseProcessByTime(long remainingTime, long newTime)
        {
            RemoveProcessByTime(remainingTime);
            _data.Count++;
            int id = _gameTimer.Start(newTime, false, false);
            _data.ProcessesIds.Add(id);
            Save();
        }

        /// <summary>
        /// Unknown ids are ignored. Count is never decremented below 0.
        /// </summary>
        private void RemoveProcess(int id)
        {
            if (_data.ProcessesIds.IndexOf(id) == -1)
            {
                return;
            }
            
            _data.ProcessesIds.RemoveAll(x => x == id);
            
            if(_data.Count == 0)
                return;
            _data.Count--;
            Save();
        }

        /// <summary>
        /// Charges the given cost. On success OnEnough uses whatever _index holds, which starts at
        /// 0 and keeps the last BuyProcess index.
        /// </summary>
        public void BuyProcessByVideo(int cost)
        {
            _dublonSignals.DublonSubtract.Fire(cost, OnEnough, null, "buy_process");
        }

        /// <summary>
        /// Purchases stop once Max reaches the settings' MaxFinish.
        /// </summary>
        public void BuyProcess(int index)
        {
            if (_data.Max >=_settings.MaxFinish)
            {
                return;
            }
            _index = index;
            _dublonSignals.DublonSubtract.Fire(_settings.GetTimer(index).Cost, OnEnough, null, "buy_process");
        }

        /// <summary>
        /// Success callback of the dublon charge. It adds a slot and starts a timer for that slot's
        /// lifetime, then records the pair and closes the window. Analytics gets whole hours by
        /// integer division, so 5400 seconds is reported as 1.
        /// </summary>
        private void OnEnough()
        {
            _data.Max++;
            int tick = _settings.GetTimer(_index).Time;
            int id = _gameTimer.Start(tick, false, false);
            PurchasedProcesses process = new PurchasedProcesses(_index, id);
            _data.PurchasedIds.Add(process);
            _onBack.Fire();

            Save();

            _analyticsRaft.BuyProcess(tick / 3600);
        }

        public ProcessesSettings.ProcessTimer GetTimer(int index)
        {
            return _settings.GetTimer(index);
        }

        /// <summary>
        /// One timer-end event feeds both lists, because process timers and purchased-slot timers
        /// share the same id space.
        /// </summary>
        private void OnEndTimer(int id)
        {
            RemovePurchasing(id);
            RemoveProcess(id);
        }

        /// <summary>
        /// An expiring purchased slot lowers Max but never below MaxStart.
        /// </summary>
        private void RemovePurchasing(int id)
        {
            if (_data.PurchasedIds.FindIndex(x => x.TimerId == id) == -1)
            {
                return;
            }

            if (_data.Max > _settings.MaxStart)
            {
                _data.Max--;
            }

            _data.PurchasedIds.RemoveAll(x => x.TimerId == id);
            
            Save();
        }

        [Serializable]
        public class Data
        {
            public int Max;
            public int Count;
            public List<PurchasedProcesses> PurchasedIds;
            public List<int> ProcessesIds;

            public Data(int maxStart)
            {
                Count = 0;
                Max = maxStart;
                PurchasedIds = new List<PurchasedProcesses>();
                ProcessesIds = new List<int>();
            }
        }

        /// <summary>
        /// Id is the settings timer index used to buy the slot, and TimerId is the game timer
        /// measuring its lifetime.
        /// </summary>
        [Serializable]
        public class PurchasedProcesses
        {
            public int Id;
            public int TimerId;

            public PurchasedProcesses(int id, int timerId)
            {
                Id = id;
                TimerId = timerId;
            }
        }

        /// <summary>
        /// Writes the record, flushes the data service and refreshes the status bar, so every state
        /// change is shown right away.
        /// </summary>
        private void Save()
        {
            if (_data == null)
            {
                return;
            }
            _dataService.SetObject(SAVE_CURRENT, _data);
            _dataService.Save();
            
            ShowProcesses();
        }

        /// <summary>
        /// Max is recomputed from scratch on load: 999 for premium, otherwise MaxStart plus one per
        /// purchased slot. For example, MaxStart 2 with one purchase gives 3. Without a stored
        /// record, a fresh Data is created and saved.
        /// </summary>
        private void Load()
        {
            if (_dataService.Has(SAVE_CURRENT))
            {
                _data = _dataService.GetObject<Data>(SAVE_CURRENT);
                if (SubscriptionManager.IsPremium)
                {
                    _data.Max = 999;
                }
                else
                {
                    _data.Max = _settings.MaxStart + _data.PurchasedIds.Count;
                }

                ShowProcesses();

                if (_data != null) 
                    return;
            }

            _data = new Data(_settings.MaxStart);
            Save();
        }

        /// <summary>
        /// Shows free slots out of the total. For example, Max 3 and Count 1 shows 2 of 3.
        /// </summary>
        private void ShowProcesses() => _statusBar.SetProcesses(GetMax() - GetCurrent(), GetMax());

        public int GetCurrent()
        {
            return _data.Count;
        }

        public int GetMax()
        {
            return _data.Max;
        }

        public int GetMaxFinish()
        {
            return _settings.MaxFinish;
        }

        public int[] GetTimesInTimers()
        {
            return _settings.GetTimes();
        }

        /// <summary>
        /// Looks up the configured duration of each purchased slot by its settings index, in
        /// purchase order.
        /// </summary>
        public int[] GetCurrentTimes()
        {
            var l = new int[_data.PurchasedIds.Count];
            for (var i = 0; i < l.Length; i++)
            {
                l[i] = _settings.GetTimer(_data.PurchasedIds[i].Id).Time;
            }
            return l;
        }

        public int[] GetCostsInTimers()
        {
            return _settings.GetCosts();
        }

        /// <summary>
        /// Opens the bank on its "Best" tab unless an activity is in use or the bank is already
        /// open.
        /// </summary>
        private void OnBank()
        {
            if (_isUseActivity) return;
            if (_bankManager.IsOpen)
            {
                return;
            }

            _transitions.Bank.Fire("Best");
        }
        private void OnBankForMoney()
        {
            if (_isUseActivity) return;
            _transitions.Bank.Fire("Money");
        }

        /// <summary>
        /// After the video completes, adds 10 dublons to the player held in PlayerManager's static
        /// instance and saves it. That instance must already exist.
        /// </summary>
        private void OnVideoForDublons()
        {
            Debug.Log("+++++++++++++++++++++++++++++ AD VIDEO freegold button");
            CytarenSdk.PlayVideo(() =>
            {
                PlayerManager.instence._player.Dublon += 10;
                PlayerManager.instence.Save();
            });

        }

        public List<PurchasedProcesses> GetPurchasedProcesseses()
        {
            return _data.PurchasedIds;
        }

        /// <summary>
        /// Window signals opened from this manager, built from the windows controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NeedMoreProcessesManager> NeedMore;
            public readonly OpenSignal<NeedMoreProcessesManager2> NeedMore2;
            public readonly OpenSignal<BankManager, string> Bank;

            public Transitions(WindowsController window)
            {
                NeedMore = window.Window<NeedMoreProcessesManager>();
                NeedMore2 = window.Window<NeedMoreProcessesManager2>();
                Bank = window.Window<BankManager, string>();
            }
        }
        /// <summary>
        /// At the start of an attack it records the time. At the end it passes the elapsed seconds
        /// to AddTicks for each process timer; purchased-slot timers are not adjusted. For example,
        /// start 1000 and end 1030 pass 30. An end with no recorded start is ignored.
        /// </summary>
        private void OnSharkAttacked(bool isAttack)
        {
            if (isAttack)
            {
                _currentTime = _gameTimer.GetSecondsNow();
            }
            else
            {
                if(_currentTime == 0)
                    return;
                long currentTime = _gameTimer.GetSecondsNow();
                foreach (var index in _data.ProcessesIds)
                {
                    _gameTimer.AddTicks(index, (currentTime - _currentTime));
                }
                Save();
                _currentTime = 0;
            }
        }
        
    }
}
