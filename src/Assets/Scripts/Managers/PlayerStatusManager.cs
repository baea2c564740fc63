/*
 * Routes player damage and item consumption into the characteristic system, and advances the
 * hunger and thirst timers every frame. A Damage signal becomes a downward change on the "Health"
 * characteristic through the characteristic manager. A separate EffectDamage signal fires Die when
 * health already reads zero, triggers vibration and records a damage statistic. Sandbox mode
 * suppresses both damage handlers. All four signal subscriptions are made during construction and
 * are removed together when the level unloads.
 */
namespace Survival.Windows
{
    using Statistics.Signals;
    using Things.Models;
    using Setting.Models;
    using UnityEngine;
    using Zenject;
    using Survival.Interfaces;
    using Survival.Models;
    using Survival.Signals;
    using Save;
    using Survival.Scales.Interfaces;
    using Survival.Scales;
    using Survival.Scales.DataBase;

    public class PlayerStatusManager : ITickable
    {
        private readonly PlayerStatus _status;
        private readonly Consume _consume;
        private readonly LoadLevelManager.Signals.UnloadLevel _unLoadLevel;
        private readonly Die _die;
        private readonly Damage _damage;
        private readonly CharacteristicChanged _characteristicChanged;
        private readonly EffectDamage _effectDamage;
        private readonly StatisticsAdd _onStatisticsAdd;
        private readonly GameSettings _settings;
        private readonly ICharacteristicManager _characteristicsManager;

        public PlayerStatusManager(
            PlayerStatus status,
            Consume consume,
            Die die,
            Damage damage,
            EffectDamage effectDamage,
            StatisticsAdd onStatisticsAdd,
            GameSettings settings,
            LoadLevelManager.Signals.UnloadLevel unLoadLevel,
            CharacteristicChanged characteristicChanged,
            ICharacteristicManager characteristicsManager)
        {
            _status = status;
            _consume = consume;
            _die = die;
            _damage = damage;
            _effectDamage = effectDamage;
            _characteristicChanged = characteristicChanged;
            _characteristicsManager = characteristicsManager;
            _onStatisticsAdd = onStatisticsAdd;
            _settings = settings;
            _unLoadLevel = unLoadLevel;
            // Damage and EffectDamage are subscribed here, while Consume and UnloadLevel are
            // subscribed in Init. Dispose removes all four, so any new subscription needs a
            // matching Unlisten there.
            _damage.Listen(OnDamage);
            _effectDamage.Listen(OnEffectDamage);
            Init();
        }

        void OnDamage(string kind, int amount)
        {
			// In sandbox mode, damage leaves health untouched.
			if (SaveGameManager.SandboxEnabled)
			{
				return;
			}
			// Builds a downward change of size amount, tagged with the damage kind, which the
			// characteristic manager then applies to "Health".
			var value = new ChangesData(
                Scales.DataBase.EffectType.down, int.MinValue, amount, kind);
            _characteristicsManager.Change("Health", value);
        }

        void OnEffectDamage(string kind, int amount)
        {
			if (SaveGameManager.SandboxEnabled)
			{
				return;
			}

            // Death is tested only when an EffectDamage arrives, so health reaching zero by some
            // other route does not fire Die from this class.
            if (_status.Health.Value == 0)
            {
                _die.Fire(kind);
            }

            _settings.HandleVibration();

            // The statistic key lowercases the kind, so "Fall" with amount 10 adds 10 under
            // "player.damage.fall".
            _onStatisticsAdd.Fire("player.damage." + kind.ToLower(), amount);
        }

        private void Init()
        {
            _consume.Listen(OnConsume);
            // Dispose is itself the UnloadLevel handler and unsubscribes itself, so cleanup runs
            // once per level unload.
            _unLoadLevel.Listen(Dispose);
        }

        private void Dispose()
        {
            _consume.Unlisten(OnConsume);
            _unLoadLevel.Unlisten(Dispose);
            _damage.Unlisten(OnDamage);
            _effectDamage.Unlisten(OnEffectDamage);
        }

        void OnConsume(Item item)
        {
            // The consume key is the item uid plus ".on"; an item with uid "apple" fires
            // "apple.on".
            var consumeKind = item.Uid.Uid + ".on";
            _characteristicChanged.Fire(consumeKind);
        }

        public void Tick()
        {
            // Zenject calls Tick each frame because the class is ITickable, so both timers
            // accumulate elapsed seconds.
            _status.Hunger.TimerAdv += Time.deltaTime;
            _status.Thirst.TimerAdv += Time.deltaTime;
        }
    }
}
