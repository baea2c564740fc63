/*
 * Confirms a dublon-paid upgrade of the current station. Open takes the cost, remembers the
 * station and shows localized text with the cost inserted into the description. Confirming charges
 * the cost; on success the station's Level entry rises by one, its ProcessCount resets to zero and
 * analytics is notified. A failed charge or a cancel just closes the popup.
 */
using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Garmerix;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIView;
using Acme.Gui.Signals;
using Dublons.Signals;

namespace Survival.Windows
{
    public class UpgradeForDublonsManager : AbstractWindowManager, IOpen<int>, IPopUp
    {
        private readonly YesNoPopup _view;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsRaft _abnAnalyticsRaft;
        private readonly StationManager _stationManager;
        private readonly DublonSignals _dublonSignals;
        private readonly OnBack _onBack;
        private int _cost;
        private StationInstance _instance;

        public UpgradeForDublonsManager(
            YesNoPopup view, 
            StationManager stationManager,
            DublonSignals dublonSignals,
            OnBack onBack,
            LocalizationManager localization, AnalyticsRaft abnAnalyticsRaft) : base(view)
        {
            _view = view;
            _localization = localization;
            _abnAnalyticsRaft = abnAnalyticsRaft;
            _stationManager = stationManager;
            _dublonSignals = dublonSignals;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnUpgrade, OnClose);
        }

        public void Open(int value)
        {
            _cost = value;
            // Captured at open, so the charge and the level change apply to the station that was
            // current when the popup opened.
            _instance = _stationManager.Current;
            var header = _localization.Get("Popups.UpgradeForDublons.Header");
            var description = _localization.Get("Popups.UpgradeForDublons.Description");
            // Any {0} placeholder in the localized text receives the cost.
            description = string.Format(description, _cost);
            _view.Refresh(description, header);
        }

        private void OnUpgrade()
        {
            _dublonSignals.DublonSubtract.Fire(_cost,
                OnEnoughDublons,
                OnClose,
                _instance.Name + ".levelup");
        }
        
        private void OnEnoughDublons()
        {
            // First throws if the station data has no Level or ProcessCount entry.
            _instance.Data.First(d => d.Key.Equals("Level")).Value++;
            _instance.Data.First(d => d.Key.Equals("ProcessCount")).Value = 0;
            long newLevel = _instance.Data.First(d => d.Key.Equals("Level")).Value;
            // Analytics receives the new level plus one; for example, a level 2 station becomes 3
            // and reports 4.
            _abnAnalyticsRaft.OnBuildingUpgrade(_instance.Name, (int)(newLevel + 1));
            
            OnClose();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
