/*
 * Public localization facade that forwards every lookup to the injected ILocalizationInternal and
 * subscribes callers to its language-changed signal, so views can refresh their text when the
 * language switches.
 */
using System;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Zenject;

namespace Acme.Localization.Controllers
{
    public class LocalizationManager : ILocalization
    {
        /// <summary>
        /// PlainLocalizationProvider returns these in place of a translation when a lookup throws
        /// or a key is missing, so callers can compare against them.
        /// </summary>
        public const string EXEPTION = "Exception";
        public const string NO_TRANSLATE = "No Translations";
        private readonly ILocalizationInternal _localizationInternal;

        [Inject]
        public LocalizationManager(ILocalizationInternal localizationInternal)
        {
            this._localizationInternal = localizationInternal;
        }

        public string Get(string domainKey)
        {
            return _localizationInternal.Get(domainKey);
        }

        public string Get(string domain, string key, bool ignoreExeption = false)
        {
            return this._localizationInternal.Get(domain, key, ignoreExeption);
        }
        
        public string Get(string domain, string key, Language language)
        {
            return this._localizationInternal.Get(domain, key, language);
        }
        
        public string GetText(string domain, params object[] args)
        {
            // A params call with no extra arguments passes an empty array, not null, so the text
            // still goes through string.Format and any literal braces in it must be escaped.
            return args != null ? string.Format(Get(domain), args) : Get(domain);
        }

        public void Listen(Action listener)
        {
            _localizationInternal.OnLanguageChanged.Listen(listener);
        }

        public void Unlisten(Action listener)
        {
            _localizationInternal.OnLanguageChanged.Unlisten(listener);
        }
    }
}
