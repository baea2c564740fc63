/*
 * Converts device languages to Language values and picks a replacement when a language has no
 * texts, using groups, set in the asset, of languages that can take each other's place.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Enums;
using UnityEngine;

namespace Acme.Localization
{
    public class LanguageGroups : ScriptableObject
    {
        [Serializable]
        public class Group
        {
            public Language[] Languages = new Language[0];
        }

        [SerializeField] private List<Group> _groups = new List<Group>();

        /// <summary>
        /// Chinese maps to ChineseSimplified; any other name matching a Language member parses to
        /// it, and the rest become English.
        /// </summary>
        public static Language Convert(SystemLanguage language)
        {
            if (language == SystemLanguage.Chinese)
                return Language.ChineseSimplified;
            return Enum.TryParse(language.ToString(), out Language result) ? result : Language.English;
        }

        public Language FindSubstitution(Language[] available, Language language)
        {
            if (Array.IndexOf(available, language) >= 0)
                return language;
            // Groups and members are tried in list order: for a group [A, B] where only B is
            // available, a request for A returns B.
            foreach (var group in _groups)
            {
                if (Array.IndexOf(group.Languages, language) < 0)
                    continue;
                foreach (var other in group.Languages)
                {
                    if (Array.IndexOf(available, other) >= 0)
                        return other;
                }
            }

            // With an empty available array this index throws.
            return Array.IndexOf(available, Language.English) >= 0 ? Language.English : available[0];
        }
    }
}
