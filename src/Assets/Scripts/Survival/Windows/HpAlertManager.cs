/*
 * Shows a health warning window that pauses the game while it is open, displays the player's
 * current health, and shows a canopy button only when a canopy has been built. Closing unpauses,
 * resets any replacement in progress and fires back. The canopy action runs the same close steps,
 * then points the station manager at canopy storage and opens the backpack with "StatusStorage".
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Controllers;
using Construct.Replace.Signals;
using Acme.Gui.Interfaces;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class HpAlertManager : AbstractWindowManager
    {
        private readonly UIHpAlertView _view;
        private readonly OnBack _onBack;
        private readonly PlayerStatus _status;
        private readonly Transitions _transitions;
        private readonly Builder _builder;
        private readonly StationManager _stationManager;
        private readonly PauseSettings _pauseSettings;
        private readonly ReplaceSignals _replaceSignals;

        public HpAlertManager(UIHpAlertView view, OnBack onBack, PlayerStatus status, Transitions transitions, Builder builder, PauseSettings pauseSettings, ReplaceSignals replaceSignals, StationManager stationManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _status = status;
            _transitions = transitions;
            _builder = builder;
            _stationManager = stationManager;
            _pauseSettings = pauseSettings;
            _replaceSignals = replaceSignals;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnCanopy);
        }

        private void OnClose()
        {
            // Unpausing and resetting replacement come before the back signal, so both happen
            // before the window is dismissed.
            _pauseSettings.Fire(false);
            _replaceSignals.ResetReplace.Fire();
            _onBack.Fire();
        }

        private void OnCanopy()
        {
            // The close steps run first, so the alert is already dismissed and the game unpaused
            // before the station status changes and the backpack opens.
            OnClose();
            _stationManager.SetStatusStorage("Canopy");
            // The station status is set before this transition fires, so the backpack opens after
            // storage is switched to "Canopy".
            _transitions.Backpack.Fire("StatusStorage");
        }
        public override void Show()
        {
            // The pause is turned on before base.Show, and OnClose turns it off again.
            _pauseSettings.Fire(true);
            var result = _status.Health.Value;
            _view.SetHp(result);
            // Passes true only when a "Canopy" item has been built, so the canopy shortcut stays
            // hidden until then.
            _view.ShowButton(_builder.IsItemAlreadyBuilded("Canopy"));
            base.Show();
        }

        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public Transitions(WindowsController window)
            {
                Backpack = window.Window<BackpackManager, string>();
            }
        }
    }
}
