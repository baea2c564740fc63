/*
 * Turns characteristic state messages into running effects by listening to CharacteristicChanged.
 * A message equal to an effect uid plus ".on" makes EffectFabric create that effect, and every
 * message is then offered to the running effects as a possible end signal. Effects report their
 * changes back through Change, which hands them to the characteristic manager unless the settings
 * pause is on. Listeners are added in the constructor and removed in Dispose.
 */
using System;
using Acme.Gui.Signals;
using Save;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using Survival.Signals;

namespace Survival.Scales
{
    public class EffectsManager : IDisposable
    {
        private readonly EffectsData _effectsData;
        private readonly CharacteristicChanged _characteristicChanged;
        private readonly EffectFabric _effectFabric;
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly PauseSettings _pauseSettings;
        private readonly Pause _pause;

        private bool _isPauseSettings;
        private bool _isPause;

        /// <summary>
        /// создает эффекты
        /// </summary>
        public EffectsManager(
            EffectsData effectsData,
            CharacteristicChanged characteristicChanged,
            EffectFabric effectFabric,
            ICharacteristicManager characteristicsManager,
            PauseSettings pauseSettings,
            Pause pause)
        {
            _effectsData = effectsData;
            _characteristicChanged = characteristicChanged;
            _effectFabric = effectFabric;
            _characteristicsManager = characteristicsManager;
            _pauseSettings = pauseSettings;
            _pause = pause;
            _pause.Listen(OnPause);
            _pauseSettings.Listen(OnPauseSettings);
            _characteristicChanged.Listen(OnSignal);
        }

        private void OnPause(bool isPause)
        {
            _isPause = isPause;
        }

        private void OnPauseSettings(bool isPause)
        {
            _isPauseSettings = isPause;
        }

        /// <summary>
        /// Nothing happens in sandbox mode. Activation runs before deactivation for the same
        /// message.
        /// </summary>
        private void OnSignal(string message)
        {
            if (SaveGameManager.SandboxEnabled)
            { return; }

            ActivateEffect(message);
            DeactivateEffect(message);
        }

        private void ActivateEffect(string signal)
        {
            EffectData effectData = _effectsData.GetOnStart(signal);
            if (effectData == null) { return; }

            _effectFabric.Create(effectData, Change);
        }

        private void DeactivateEffect(string signal)
        {
            _effectFabric.DeactivateEffect(signal);
        }

        /// <summary>
        /// Changes that arrive while the settings pause is on are dropped, not queued, while the
        /// effects' timers keep running.
        /// </summary>
        private void Change(string characteristic, ChangesData data)
        {
            if (_isPauseSettings)
            {
                return;
            }

            _characteristicsManager.Change(characteristic, data);
        }


        /// <summary>
        /// Removes every running effect through EffectFabric, which also applies any end-time
        /// inversions.
        /// </summary>
        public void ClearAll()
        {
            _effectFabric.ClearAll();
        }

        public void Dispose()
        {
            _characteristicChanged.Unlisten(OnSignal);
            _pauseSettings.Unlisten(OnPauseSettings);
            _pause.Unlisten(OnPause);
        }
    }
}
