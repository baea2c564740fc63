/*
 * Runs the popup shown when more processes are needed. Show writes the free-slot count against the
 * maximum and offers the upgrade button only while the maximum is below the final limit. Close and
 * cancel both fire the back signal. OK closes this popup and then opens the buy-more window
 * through the Transitions signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Controllers.Processes.Windows.BuyMore;
using Survival.Views;
using Survival.Views.UIView;

namespace Survival.Controllers.Windows.NeedMore
{   
    public class NeedMoreProcessesManager : AbstractWindowManager, IPopUp
    {
        private readonly NeedMoreProcessesView _view;
        protected readonly ProcessesManager _processes;
        private readonly OnBack _onBack;
        private readonly Transitions _transitions;

        private readonly UIBackpackView _backpackView;
        private readonly UIBankView _bankView;

        public NeedMoreProcessesManager(NeedMoreProcessesView view, 
            ProcessesManager processes, 
            OnBack onBack, 
            Transitions transitions,
            UIBackpackView backpackView,
            UIBankView bankView)
            : base(view)
        {
            _view = view;
            _processes = processes;
            _onBack = onBack;
            _transitions = transitions;
            _backpackView = backpackView;
            _bankView = bankView;
        }
		
        public override void Show()
        {
            base.Show();
            // Shows free slots, not used ones: with a maximum of 5 and 3 current, the counter
            // reads 2/5.
            _view.SetParameters(_processes.GetMax() - _processes.GetCurrent(), _processes.GetMax());
            UnityEngine.Debug.Log(_processes.GetMax() + "," + _processes.GetMaxFinish());
            // Once the maximum reaches GetMaxFinish, only the single dismiss button is shown.
            _view.ShowUpButton(_processes.GetMax() < _processes.GetMaxFinish());
            _view.ShowNoProcessesText(_processes.IsLimit(), _processes.GetMax() - _processes.GetCurrent());
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose, Ok);
        }

        private void OnClose() => _onBack.Fire();

        private void Ok()
        {
            // Closes this popup before opening the buy window, so the buy window is opened after
            // the back signal.
            OnClose();
            _transitions.Buy.Fire();
        }

        /// <summary>
        /// Holds the signal that opens the BuyMoreManager window, obtained from the windows
        /// controller at construction.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BuyMoreManager> Buy;

            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Buy = window.Window<BuyMoreManager>();
            }
        }
    }
}
