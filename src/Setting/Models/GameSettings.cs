/*
 * Holds the player's options in one serializable object stored under a single data-service key.
 * The constructor loads it if present and applies its language, or else builds defaults from the
 * current language; it then runs the Sensitivity and Volume setters so the joystick and global
 * audio volume match the stored values. Changes stay in memory until Save.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Joys;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using UnityEngine;

namespace Setting.Models
{
    public class GameSettings
    {
        private const string SaveKey = "Settings.All";

        [Serializable]
        public class InnerSettings
        {
            public bool Vibration = true;
            public bool Graphics = true;
            public float Sensitivity = 1f;
            public float Volume = 1f;
            /// <summary>
            /// Stored as the Language enum's integer value.
            /// </summary>
            public int Language;
        }

        private readonly IDataService _dataService;
        private readonly ILocalizationLanguage _language;
        private readonly JoysPlayer _joys;
        private readonly InnerSettings _settings;

        public GameSettings(IDataService dataService, ILocalizationLanguage language, JoysPlayerSettings joys)
        {
            _dataService = dataService;
            _language = language;
            _joys = joys.Joys;

            if (_dataService.Has(SaveKey))
            {
                _settings = _dataService.GetObject<InnerSettings>(SaveKey);
                // A saved language overrides the detected one.
                _language.CurrentLanguage = (Language) _settings.Language;
            }
            else
            {
                _settings = new InnerSettings { Language = (int) _language.CurrentLanguage };
            }

            // Assigning through the setters applies the values, not just stores them: sensitivity
            // 1.5 with MovementController's default Look 2 gives a look rate of 3.
            Sensitivity = _settings.Sensitivity;
            Volume = _settings.Volume;
        }

        public bool Vibration => _settings.Vibration;

        public bool Graphics => _settings.Graphics;

        public float Sensitivity
        {
            get => _settings.Sensitivity;
            set
            {
                _settings.Sensitivity = value;
                _joys.Sensitivity = value;
            }
        }

        public float Volume
        {
            get => _settings.Volume;
            set
            {
                _settings.Volume = value;
                // AudioListener.volume is global for all sound in the game.
                AudioListener.volume = value;
            }
        }

        public bool SetGraphics()
        {
            // Flips the flag and returns the new state; nothing else reacts to it here.
            return _settings.Graphics = !_settings.Graphics;
        }

        public bool SetVibration()
        {
            return _settings.Vibration = !_settings.Vibration;
        }

        public void NextLanguage()
        {
            _language.NextLanguage();
            // Reads back the language the service moved to, so the saved value follows it.
            _settings.Language = (int) _language.CurrentLanguage;
        }

        public void HandleVibration()
        {
            if (_settings.Vibration)
            {
                Handheld.Vibrate();
            }
        }

        public void Save()
        {
            _dataService.SetObject(SaveKey, _settings);
            // Writes the whole settings object under the one key, then asks the data service to
            // save.
            _dataService.Save();
        }
    }
}
