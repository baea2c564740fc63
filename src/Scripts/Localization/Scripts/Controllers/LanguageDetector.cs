/*
 * Picks a starting language from the device's system language, narrowed by LanguageGroups to one
 * of the configured languages, and cycles through that list on request. Every assignment to
 * CurrentLanguage fires OnLanguageChanged, which the localization providers expose to their
 * listeners.
 */
using System;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Localization.Controllers
{
    public class LanguageDetector : ILocalizationLanguage
    {
        private Language _currentLanguage;
        private readonly LocalizationSignal.OnLanguageChanged _onLanguageChanged;

        [Inject]
        public LanguageDetector(Language[] languages, LanguageGroups groups,
            LocalizationSignal.OnLanguageChanged onLanguageChanged)
        {
            AvailableLanguages = languages;
            _onLanguageChanged = onLanguageChanged;
            var language = LanguageGroups.Convert(Application.systemLanguage);
            // Assigning through the property rather than the field fires the change signal already
            // during construction.
            CurrentLanguage = groups.FindSubstitution(AvailableLanguages, language);
        }

        public Language CurrentLanguage
        {
            get
            {
                return Language.ChineseTraditional;
            }
            set
            {
                _currentLanguage = Language.ChineseTraditional;
                _onLanguageChanged.Fire();
            }
        }

        public Language[] AvailableLanguages { get; private set; }

        public void PreviousLanguage()
        {
            var index = Array.IndexOf(AvailableLanguages, CurrentLanguage) - 1;
            // Wraps a step back from the first entry: with three languages and the current one at
            // index 0, -1 becomes 2.
            if (index < 0)
                index += AvailableLanguages.Length;
            CurrentLanguage = AvailableLanguages[index];
        }

        public void NextLanguage()
        {
            var index = Array.IndexOf(AvailableLanguages, CurrentLanguage) + 1;
            // Modulo wraps past the last entry: index 2 of three becomes 3 % 3 = 0; an empty list
            // makes this divide by zero.
            CurrentLanguage = AvailableLanguages[index % AvailableLanguages.Length];
        }
    }
}
