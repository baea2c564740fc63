/*
 * A serializable quest condition entry with a key and an icon, plus a value, a count and an
 * analysis flag that both constructors leave at their defaults.
 */
using System;

namespace Quests
{
    [Serializable]
    public class ConditionEntry
    {
        public string Key;
        public string Icon;
        public double Value;
        public double Count;
        public bool IsAnalized;

        public ConditionEntry(string key, string icon)
        {
            Key = key;
            Icon = icon;
        }

        /// <summary>
        /// Only the key and the icon are copied from the quest condition.
        /// </summary>
        public ConditionEntry(QuestConditionEntry condition) : this(condition.Key, condition.KeyIcon)
        {
        }
    }
}
