/*
 * Shows the thirst and hunger alert. Show pauses the game and fills the view with the current
 * hunger and thirst values and their colours. Closing unpauses, fires the reset-replace signal and
 * goes back. The net and rain buttons close the alert the same way and then open the FishNet or
 * RainCatcher station found in the scene.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Construct.Replace.Signals;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class ThirstHungerAlertManager : AbstractWindowManager
    {
        private readonly UIThirstHungerAlertView _view;
        private readonly OnBack _onBack;
        private readonly PlayerStatus _status;
        private readonly OpenStation _openStation;
        private readonly PauseSettings _pauseSettings;
        private readonly ReplaceSignals _replaceSignals;

        public ThirstHungerAlertManager(UIThirstHungerAlertView view, OnBack onBack, PlayerStatus status, PauseSettings pauseSettings, ReplaceSignals replaceSignals, OpenStation openStation) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _status = status;
            _openStation = openStation;
            _pauseSettings = pauseSettings;
            _replaceSignals = replaceSignals;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnNet, OnRain);
        }

        private void OnClose()
        {
            _pauseSettings.Fire(false);
            _replaceSignals.ResetReplace.Fire();
            _onBack.Fire();
        }

        private void OnNet()
        {
            // The alert is fully closed, unpaused and reset before the station opens.
            OnClose();
            OpenStation("FishNet");
        }

        private void OnRain()
        {
            OnClose();
            OpenStation("RainCatcher");
        }

        private void OpenStation(string uid)
        {
            // Scans the scene's UIStationComponent objects (Unity leaves out inactive ones here)
            // and opens only the first whose Station equals the uid. If none match, nothing opens,
            // even though the alert has already closed.
            var stations = UnityEngine.Object.FindObjectsOfType<UIStationComponent>();
            foreach (var station in stations)
            {
                if (station.Station.Equals(uid))
                {
                    _openStation.Fire(station);
                    return;
                }
            }
        }

        public override void Show()
        {
            _pauseSettings.Fire(true);
            var hungerValue = _status.Hunger.Value;
            var thirstValue = _status.Thirst.Value;
            _view.SetHunger(hungerValue, _status.Hunger.CurrentColor());
            _view.SetThirst(thirstValue, _status.Thirst.CurrentColor());
            base.Show();
        }
    }
}
