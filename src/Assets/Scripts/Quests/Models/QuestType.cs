/*
 * A serializable pairing of a quest type with a text parameter.
 */
using System;

namespace Quests
{
    [Serializable]
    public class QuestType
    {
        public Quest.Type Type;
        public string Parameter;

        public QuestType(Quest.Type type, string parameter)
        {
            Type = type;
            Parameter = parameter;
        }
    }
}
