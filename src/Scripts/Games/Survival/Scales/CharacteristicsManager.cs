/*
 * Owns the player's live characteristics, keyed by uid, and is the entry point effects use to
 * change them. Characteristics are built either fresh from player statuses (New) or from saved
 * records (Load). Each is built from a config copy supplied by CharacteristicsData and turned into
 * an ICharacteristic by CharacteristicFabric, with NotifyAboutChange as its state callback. After
 * every creation or change, the matching player status, if any, gets the new value and maximum,
 * and a drop in Health is reported as damage. Save writes the whole dictionary through
 * CharacteristicSaveLoad.
 */
using Survival.Models;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using Survival.Signals;
using System;
using System.Collections.Generic;
using UnityEngine;
using Survival.Controllers;

namespace Survival.Scales
{
    public class CharacteristicsManager : ICharacteristicManager
    {
        // --- --- --- --- ---
        // данные о диапозонах и начальных значениях
        private readonly CharacteristicsData _characteristicsData;
        // фабрика создает характеристики по данным
        private readonly CharacteristicFabric _characteristicFabric;
        // сигнал о том что состояние какой-то характеристики изменилось
        private readonly CharacteristicChanged _characteristicChanged;

        private readonly PlayerStatus _playerStatus;

        // --- --- --- --- ---
        //  работа с сохранениями
        private readonly CharacteristicSaveLoad _characteristicSaveLoad;
        private readonly EffectDamage _effectDamage;
        private readonly PlayerManager _playerManager;

        // <название характеристики, класс с логикой характеристики и его значениями>
        private Dictionary<string, ICharacteristic> _characteristics = new Dictionary<string, ICharacteristic>();

        /// <summary>
        /// Set on the first Load call. Later calls return at once, including the ones Change makes
        /// for unknown uids.
        /// </summary>
        private bool _loaded;

        public CharacteristicsManager(
        CharacteristicsData characteristicsData,
        CharacteristicFabric characteristicFabric,
        CharacteristicChanged characteristicChanged,
        PlayerStatus playerStatus,
        CharacteristicSaveLoad characteristicSaveLoad,
        EffectDamage effectDamage,
        PlayerManager playerManager
        )
        {
            _characteristicsData = characteristicsData;
            _characteristicFabric = characteristicFabric;
            _characteristicChanged = characteristicChanged;
            _playerStatus = playerStatus;
            _characteristicSaveLoad = characteristicSaveLoad;
            _effectDamage = effectDamage;
            _playerManager = playerManager;
        }

        /// <summary>
        /// Discards all current characteristics by replacing the dictionary, then builds a fresh
        /// set.
        /// </summary>
        public void New()
        {
            Clear();
            Create();
        }

        private void Clear()
        {
            _characteristics = new Dictionary<string, ICharacteristic>();
        }

        private void Create()
        {
            // On a NewGame respawn, statuses start from their Start value; otherwise their current
            // Value is kept. Each status also sets the scale maximum.
            bool isRespawn = _playerManager.GetPlayerJson().RespawnType == global::Save.RespawnType.NewGame;
            foreach (IStatus status in _playerStatus.Statuses)
            {
                int value = isRespawn ? status.Start : status.Value;
                AddCharacteristic(status.Uid, value, status.Maximum);
            }

            // These two are always added with config defaults. Keys must be unique, because
            // Dictionary.Add throws on a repeated uid.
            AddCharacteristic("Temperature");
            AddCharacteristic("Armor");
        }

        public void Load()
        {
            if (_loaded)
            {
                return;
            }

            _loaded = true;
            CharacteristicSaveLoad.Data[] datas = _characteristicSaveLoad.Load();

            // если есть сохраненные данные
            if (datas.Length > 0)
            {
                List<string> statParam = new List<string> { "Health", "Hunger", "Thirst" };

                foreach (CharacteristicSaveLoad.Data data in datas)
                {
                    // данные из игры
                    string uid = data.Uid;
                    CharacteristicData charData = _characteristicsData.Get(uid);
                    // если игрок переходит из физического режима в цифровой
                    if (_playerManager.GetPlayerJson().ToCharacteristic)
                    {
                        if (statParam.Contains(uid))
                        {
                            if (uid == "Health")
                            {
                                data.Value = _playerStatus.Health.Value;
                            }

                            if (uid == "Hunger")
                            {
                                data.Value = _playerStatus.Hunger.Value;
                            }

                            if (uid == "Thirst")
                            {
                                data.Value = _playerStatus.Thirst.Value;
                            }
                        }
                        else
                        {
                            data.Value = charData.Value;
                        }
                    }
                    // синхронизируем максимальные значения
                    data.Range = charData.CommonRange;

                    // NotRange characteristics always restart at the config value, ignoring the
                    // saved one.
                    if (charData.NotRange)
                    {
                        // не выходим за предел
                        data.Value = charData.Value;
                    }

                    AddCharacteristic(data);
                }
                _playerManager.GetPlayerJson().ToCharacteristic = false;
            }
            else
            {
                New();
            }
        }

        public void Save()
        {
            // Nothing is written while no characteristics exist.
            if (_characteristics.Count > 0)
            {
                _characteristicSaveLoad.Save(_characteristics);
            }
        }

        /// <summary>
        /// Public entry point that ignores a uid already present. The value goes into a fresh
        /// config copy before creation.
        /// </summary>
        public void AddCharacteristic(string uid, int value)
        {
            if (_characteristics.ContainsKey(uid))
            {
                return;
            }
            CharacteristicData characteristicData = _characteristicsData.Get(uid);
            characteristicData.Value = value;
            AddCharacteristic(characteristicData);
        }

        public void Change(string uid, ChangesData data)
        {
            // An unknown uid triggers the one-time Load. If the uid is still missing, the change
            // is logged and dropped.
            if (!_characteristics.ContainsKey(uid))
            {
                Load();
                if (!_characteristics.ContainsKey(uid))
                {
                    Debug.LogErrorFormat("[{0}] can't find characteristic '{1}'", GetType(), uid);
                    return;
                }
            }

            // Until the tutorial is done, Temperature ignores changes whose source is "Time". An
            // effect's source is the first segment of its uid.
            if (!Quests.EventQuestStarter.TutorialDone)
            {
                if (uid == "Temperature" && data.Source == "Time")
                {
                    return;
                }
            }
            ICharacteristic characteristic = _characteristics[uid];

            int oldValue = characteristic.Value;

            // в характеристике включен лимит не выходить за диапазон
            characteristic.Change(data);
            UpdatePlayerStatus(characteristic);

            int newValue = characteristic.Value;

            // A Health drop is reported as a negative amount along with the change source: 50
            // falling to 42 fires -8.
            if (uid == "Health" && oldValue > characteristic.Value)
            {
                _effectDamage.Fire(data.Source, newValue - oldValue);
            }
        }

        public ICharacteristic GetCharacteristic(string uid)
        {
            return _characteristics.ContainsKey(uid) ? _characteristics[uid] : null;
        }

        /// <summary>
        /// Debug line listing each characteristic as key(state):value, with the Temperature entry
        /// also showing [Min.Max]. The state part is empty when there is no current state.
        /// </summary>
        public string GetAllInfo()
        {
            string defaultSubName = "Temperature";
            var message = string.Empty;
            foreach (var characteristic in _characteristics)
            {
                var stat = characteristic.Value;
                var state = stat.CurrentState != null ? stat.CurrentState.Name : string.Empty;

                if (stat.Name == defaultSubName)
                {
                    message += string.Format("{0}({1})[{2}.{3}]:{4}  ", characteristic.Key, state, stat.Min, stat.Max, stat.Value);
                }
                else
                {
                    message += string.Format("{0}({1}):{2}  ", characteristic.Key, state, stat.Value);
                }
            }
            return message;
        }

        /// <summary>
        /// Rebuilds from a save record: a config copy, then the saved value and the range prepared
        /// in Load.
        /// </summary>
        private void AddCharacteristic(CharacteristicSaveLoad.Data data)
        {
            CharacteristicData characteristicData = _characteristicsData.Get(data.Uid);
            characteristicData.Value = data.Value;
            characteristicData.CommonRange = data.Range;
            AddCharacteristic(characteristicData);
        }

        /// <summary>
        /// Used by Create for player statuses; the status maximum overrides the config
        /// CommonRange.Max.
        /// </summary>
        private void AddCharacteristic(string uid, int value, int max)
        {
            CharacteristicData characteristicData = _characteristicsData.Get(uid);
            characteristicData.Value = value;
            characteristicData.CommonRange.Max = max;
            AddCharacteristic(characteristicData);
        }

        private void AddCharacteristic(string uid)
        {
            CharacteristicData characteristicData = _characteristicsData.Get(uid);
            AddCharacteristic(characteristicData);
        }

        /// <summary>
        /// Registers the characteristic and syncs its player status immediately.
        /// </summary>
        private void AddCharacteristic(CharacteristicData data)
        {
            // создаем обьект характеристики по данным
            var characteristic = _characteristicFabric.Create(data, NotifyAboutChange);
            _characteristics.Add(data.Uid, characteristic);
            UpdatePlayerStatus(characteristic);
        }

        /// <summary>
        /// Characteristics without a player status of the same name are skipped.
        /// </summary>
        private void UpdatePlayerStatus(ICharacteristic characteristic)
        {
            IStatus status = _playerStatus.GetStatus(characteristic.Name);
            if (status == null)
            {
                return;
            }

            status.SetValue(characteristic.Value);
            status.Maximum = characteristic.Max;
        }

        /// <summary>
        /// Forwards the state messages ("&lt;scale&gt;.&lt;state&gt;.on" or ".off") to the
        /// CharacteristicChanged signal, which EffectsManager listens to.
        /// </summary>
        private void NotifyAboutChange(string text)
        {
            _characteristicChanged.Fire(text);
        }
    }
}
