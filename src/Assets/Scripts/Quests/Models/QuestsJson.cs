/*
 * The serializable wrapper for the whole quest list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quests
{
    [Serializable]
    public class QuestsJson
    {
        public JsonQuestEntry[] Quests;

        public QuestsJson()
        {
        }

        public QuestsJson(List<QuestEntry> quests)
        {
            // Each quest entry becomes one JsonQuestEntry, in list order.
            Quests = quests.Select(q => new JsonQuestEntry(q)).ToArray();
        }
    }
}
