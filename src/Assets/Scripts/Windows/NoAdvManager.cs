/*
 * Popup manager whose view offers two actions: opening the bank window or going back. Listen wires
 * the view's two callbacks to those handlers, and Unlisten detaches them from the view.
 */
namespace Survival.Windows
{
    using Survival.Windows;
    using Acme.Gui.Abstractions;

    using Acme.Gui.Controllers;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Survival.Views.UIView;

    public class NoAdvManager : AbstractWindowManager, IPopUp
    {
        private readonly UIInfoWindowNoAdv _view;
        private readonly OnBack _onBack;
        private readonly Transitions _transitions;

        public NoAdvManager(UIInfoWindowNoAdv view, OnBack onBack, Transitions transitions) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _transitions = transitions;
        }
        
        public override void Listen()
        {
            _view.Listen(OnGotoBank, OnClose);
        }

        private void OnGotoBank()
        {
            _transitions.Bank.Fire();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        
        /// <summary>
        /// Resolves the bank window's open signal from the windows controller once, at
        /// construction.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BankManager> Bank;

            public Transitions(WindowsController window)
            {
                Bank = window.Window<BankManager>();
            }
        }
    }
}
