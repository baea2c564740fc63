/*
 * Raises low-status alerts on each step by comparing the player's health, hunger and thirst with
 * per-status alert thresholds from the settings. Each Status keeps its own CurrentAlertStep, and
 * that step moves by at most one threshold per Step, so a sharp drop crosses several thresholds
 * over several steps. Moving a step down fires LowStatusSignal with true and opens the HP alert
 * window for health, or the thirst/hunger window for the others. Rising above the previous
 * threshold moves the step back, and reaching step zero fires the signal with false.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Spreadsheets.Stepables;
using Survival.Models;
using Survival.Scales.Statuses;
using Survival.Signals;

namespace Survival.Windows
{
    public class LowStatusManager : IStepable
    {
        public class Transitions
        {
            public readonly OpenSignal<HpAlertManager> HpAlert;
            public readonly OpenSignal<ThirstHungerAlertManager> ThirstHungerAlert;

            public Transitions(WindowsController windows)
            {
                HpAlert = windows.Window<HpAlertManager>();
                ThirstHungerAlert = windows.Window<ThirstHungerAlertManager>();
            }
        }

        private readonly PlayerStatus _status;
        private readonly StatusesSettings _settings;
        private readonly LowStatusSignal _lowStatus;
        private readonly Transitions _transitions;

        public LowStatusManager(PlayerStatus status, StatusesSettings settings, LowStatusSignal lowStatus, Transitions transitions)
        {
            _status = status;
            _settings = settings;
            _lowStatus = lowStatus;
            _transitions = transitions;
        }

        public bool IsPaused => false;

        public void Step()
        {
            Check(_status.Health);
            Check(_status.Hunger);
            Check(_status.Thirst);
        }

        private void Check(Status status)
        {
            // A null status, a status with no settings entry matching its Uid, or an entry with
            // null Alerts is skipped.
            var alerts = status == null ? null : Array.Find(_settings.Settings, s => s.Uid == status.Uid)?.Alerts;
            if (alerts == null) return;

            var percent = status.Normalized() * 100f;
            // Example with alerts {30, 10} and step 0: at 25% the check 25 <= 30 moves the step to
            // 1. Later steps at 25% do nothing, because 25 <= 10 is false and 25 > 30 is false.
            if (status.CurrentAlertStep < alerts.Length && percent <= alerts[status.CurrentAlertStep])
            {
                status.CurrentAlertStep++;
                _lowStatus.Fire(true, status.Uid);
                // A reference comparison picks the HP window for health; hunger and thirst share
                // the other window.
                if (status == _status.Health) _transitions.HpAlert.Fire();
                else _transitions.ThirstHungerAlert.Fire();
            }
            else if (status.CurrentAlertStep > 0 && percent > alerts[status.CurrentAlertStep - 1])
            {
                status.CurrentAlertStep--;
                // Only the return to step zero reports recovery. Partial recoveries change the
                // step silently.
                if (status.CurrentAlertStep == 0) _lowStatus.Fire(false, status.Uid);
            }
        }
    }
}
