/*
 * Extends the need-more popup with a list of purchased processes and their live countdowns. Show
 * builds one icon per purchased process and records how many there were. Step works only between
 * Show and Unlisten: when the purchased count changes it rebuilds the icons, and otherwise it
 * refreshes each icon's remaining time from GameTimer by the process's TimerId. The hour and day
 * words use the same localization keys as the buy window.
 */
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Spreadsheets.Stepables;
using Survival.Controllers.Windows;
using Survival.Controllers.Windows.NeedMore;
using Survival.Views;
using Survival.Views.UIView;

namespace Survival.Controllers.Processes.Windows.NeedMore
{
    public class NeedMoreProcessesManager2 : NeedMoreProcessesManager, IStepable
    {
        public bool IsPaused { get; private set; }
        
        private readonly LocalizationManager _localization;
        private readonly GameTimer _gameTimer;
        private readonly NeedMoreProcessesView2 _view;

        private bool _isShow;
        private int _amountTimers;

        public NeedMoreProcessesManager2(NeedMoreProcessesView2 view, 
            ProcessesManager processes, 
            OnBack onBack, 
            Transitions transitions, 
            LocalizationManager localization, 
            GameTimer gameTimer,
            Pause pause,
            UIBackpackView backpackView,
            UIBankView bankView)
            : base(view, processes, onBack, transitions, backpackView, bankView)
        {
            _view = view;
            _localization = localization;
            _gameTimer = gameTimer;
        }

        public override void Unlisten() 
        {
            base.Unlisten();
            // Clearing the flag stops Step from touching the view after it is detached.
            _isShow = false;
        }

        public override void Show()
        {
            // The base Show runs first so the counters, buttons and description are set before the
            // icons are built.
            base.Show();
            _view.Set(_processes.GetPurchasedProcesseses(), GetStringHours(), GetStringDays(), _processes.GetCurrentTimes());
            _isShow = true;
            // Baseline for Step's change test. A purchase or a finished process changes the count
            // and triggers a full rebuild.
            _amountTimers = _processes.GetPurchasedProcesseses().Count;
        }
        
        /// <summary>
        /// Builds the three hour forms from keys Hour1 to Hour3 of BuyProcessWindow, in the one,
        /// two and other order that BuyMorePrintTime expects.
        /// </summary>
        private string[] GetStringHours()
        {
            string[] s = new string[3];
            for (int i = 0; i < s.Length; i++)
            {
                s[i] = _localization.Get("BuyProcessWindow", "Hour" + (i + 1));
            }
            return s;
        }
		
        private string[] GetStringDays()
        {
            string[] s = new string[3];
            for (int i = 0; i < s.Length; i++)
            {
                s[i] = _localization.Get("BuyProcessWindow", "Day" + (i + 1));
            }
            return s;
        }

        public void Step()
        {
            // Before Show or after Unlisten there is nothing on screen to update.
            if (!_isShow)
            {
                return;
            }

            // A change in count means the icons no longer line up with the processes by index, so
            // the icons are rebuilt instead of only the timers being updated.
            if (_amountTimers != _processes.GetPurchasedProcesseses().Count)
            {
                _amountTimers = _processes.GetPurchasedProcesseses().Count;
                _view.Set(_processes.GetPurchasedProcesseses(), GetStringHours(), GetStringDays(), _processes.GetCurrentTimes());
                _view.SetParameters(_processes.GetCurrent(), _processes.GetMax());
            }
            else
            {
                // One remaining time per purchased process, in list order, so entry i lines up
                // with icon i created by the view's Set.
                float[] times = new float[_processes.GetPurchasedProcesseses().Count];
                for (int i = 0; i < _processes.GetPurchasedProcesseses().Count; i++)
                {
                    times[i] = _gameTimer.GetRemainingTimeInInteger(_processes.GetPurchasedProcesseses()[i].TimerId);
                }
                _view.SetTimers(times);
            }
        }
    }
}
