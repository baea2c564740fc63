/*
 * Asset holding localization keys, each with an id, a name and one text per language; keys are
 * found by a linear search on id or name.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Enums;
using UnityEngine;

namespace Acme.Localization
{
    public class PlainLocalizationData : ScriptableObject
    {
        [Serializable]
        public class Key
        {
            public string Id;
            public string Name;
            public List<Text> Texts = new List<Text>();

            // A language without its own text shows the first one.
            public string Get(Language language)
            {
                // An empty Texts list makes Texts[0] throw.
                return (Texts.Find(t => t.Language == language) ?? Texts[0]).Value;
            }
        }

        [Serializable]
        public class Text
        {
            public Language Language;
            public string Value;
        }

        [SerializeField] private List<Key> _keys = new List<Key>();

        /// <summary>
        /// Both lookups return the first match, or null when none matches.
        /// </summary>
        public Key Get(string id) => _keys.Find(k => k.Id == id);

        public Key Find(string name) => _keys.Find(k => k.Name == name);
    }
}
