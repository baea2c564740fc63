/*
 * Reads translations from a LocalizationCache, locating a Key by id or by domain and key and then
 * picking its text for a language. Lookups read the current language from ILocalizationLanguage at
 * call time, so they follow language switches without caching anything. There is no error handling
 * here, so any exception from the cache or the key reaches the caller.
 */
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Localization.Controllers
{
    public class LocalizationProvider : ILocalizationInternal
    {
        private readonly LocalizationCache _data;
        private readonly ILocalizationLanguage _language;


        [Inject]
        public LocalizationProvider(LocalizationCache data, ILocalizationLanguage language,
            LocalizationSignal.OnLanguageChanged onLanguageChanged)
        {
            _data = data;
            _language = language;
            OnLanguageChanged = onLanguageChanged;
        }

        public LocalizationSignal.OnLanguageChanged OnLanguageChanged { get; private set; }

        public string GetById(string id)
        {
            return _data.FindById(id).Get(_language.CurrentLanguage);
        }

        private Key GetKey(string domain, string key)
        {
            return _data.Find(domain, key);
        }
        
        public string Get(string domain, string key, bool ignoreExeption = false)
        {
            return GetKey(domain, key).Get(_language.CurrentLanguage);
        }
        
        public string Get(string domain, string key, Language language)
        {
            // Uses the explicit language argument and ignores the current selection.
            return GetKey(domain, key).Get(language);
        }

        public string Id(string domain, string key)
        {
            return GetKey(domain, key).Id;
        }
    }
}
