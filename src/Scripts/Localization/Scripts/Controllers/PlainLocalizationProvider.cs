/*
 * Looks up translations in PlainLocalizationData by a single "domain.key" string, building that
 * string from separate domain and key arguments when needed. Every lookup except Id catches
 * exceptions, logs them and returns LocalizationManager.EXEPTION, so missing entries show as
 * sentinel text instead of breaking the caller; the single-string Get returns NO_TRANSLATE when
 * the key is not found. The language comes from ILocalizationLanguage at call time unless one is
 * passed in.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Analytics.Methods;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Localization.Controllers
{
    public class PlainLocalizationProvider : ILocalizationInternal
    {
        /// <summary>
        /// Static, so one builder is shared by every instance; each use first clears it with Length
        /// = 0 so earlier text cannot prefix the new key.
        /// </summary>
        private static readonly System.Text.StringBuilder _builder = new System.Text.StringBuilder();
        private readonly PlainLocalizationData _data;
        private readonly ILocalizationLanguage _language;
        private readonly AnalyticsManager _analytics;

        [Inject]
        public PlainLocalizationProvider(PlainLocalizationData data, ILocalizationLanguage language,
            LocalizationSignal.OnLanguageChanged onLanguageChanged,
            AnalyticsManager analytics)
        {
            _data = data;
            _language = language;
            _analytics = analytics;
            OnLanguageChanged = onLanguageChanged;
        }

        public LocalizationSignal.OnLanguageChanged OnLanguageChanged { get; private set; }

        public string GetById(string id)
        {
            try
            {
                SendUseKeys(_data.Get(id).Name);
                // The entry is fetched a second time here for the translation; an exception from
                // either call falls to the catch below.
                return _data.Get(id).Get(_language.CurrentLanguage);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("[{0}] GetById| id={1}. ex={2}", GetType(), id, ex.Message);
                return LocalizationManager.EXEPTION;
            }
        }

        public string Get(string domainKey)
        {
            try
            {
                SendUseKeys(domainKey);
                // Returns "-" rather than either sentinel when the data or the language source was
                // not injected.
                if (
                    _data == null || 
                    _language == null)
                    return "-";
                _builder.Length = 0;
                var key = _data.Find(domainKey);
                return key != null
                    ? key.Get(_language.CurrentLanguage)
                    : LocalizationManager.NO_TRANSLATE;
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("[{0}] Get| key={1}. ex={2}", GetType(), domainKey, ex.Message);
                return LocalizationManager.EXEPTION;
            }
        }

        public string Get(string domain, string key, bool ignoreExeption = false)
        {
            try
            {
                SendUseKeys($"{domain}.{key}");
                _builder.Length = 0;
                // Example: domain "menu" and key "play" look up "menu.play"; if Find yields null,
                // the member access throws and the catch returns the sentinel.
                return _data.Find(_builder.Append(domain).Append(".").Append(key).ToString()).Get(_language.CurrentLanguage);
            }
            catch (Exception ex)
            {
                // ignoreExeption only silences the log; the sentinel is still returned.
                if (!ignoreExeption)
                    Debug.LogErrorFormat("[{0}] Get| domain={1}. key={2}. ex={3}", GetType(), domain, key, ex.Message);
                return LocalizationManager.EXEPTION;
            }
            
        }
        
        public string Get(string domain, string key, Language language)
        {
            try
            {
                SendUseKeys($"{domain}.{key}");
                _builder.Length = 0;
                return _data.Find(_builder.Append(domain).Append(".").Append(key).ToString()).Get(language);
            }
            catch (Exception)
            {
                // A failure in this overload is logged at normal level, not as an error.
                Debug.LogFormat("Не найден ключ в локализации domain={0}. key={1}. lang={2}.", domain, key, language.ToString());
                return LocalizationManager.EXEPTION;
            }
        }

        public string Id(string domain, string key)
        {
            _builder.Length = 0;
            // Unlike the other lookups this has no catch, so a failing Find reaches the caller.
            return _data.Find(_builder.Append(domain).Append(".").Append(key).ToString()).Id;
        }

        private void SendUseKeys(string key)
        {

        }

        private Dictionary<string, object> GetDictionary(string key, string value)
        {
            return new Dictionary<string, object>
            {
                {key, value},
            };
        }
    }
}
