/*
 * Opens the cross-promo window through its open signal at most once per starter instance; later
 * Start calls do nothing. Transitions gets that open signal from the windows controller.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;

namespace Plugins.Extensions.CrossPromoModule.CrossPromoWindow
{
    public class CrossPromoWindowStarter
    {
        private readonly Transitions _transitions;
        private bool _started;

        public CrossPromoWindowStarter(Transitions transitions)
        {
            _transitions = transitions;
        }

        public void Start()
        {
            if (_started)
            {
                return;
            }

            // The flag is set before firing, so a Start reached again during the open still
            // returns.
            _started = true;
            _transitions.CrossPromo.Fire();
        }

        public class Transitions
        {
            public readonly OpenSignal<CrossPromoWindowManager> CrossPromo;

            public Transitions(WindowsController window)
            {
                CrossPromo = window.Window<CrossPromoWindowManager>();
            }
        }
    }
}
