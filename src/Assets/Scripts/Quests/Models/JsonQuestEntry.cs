/*
 * The compact serializable form of a quest entry, with short field names, that the quest save data
 * is built from.
 */
using System;
using System.Linq;
using Assets.Scripts.Quests;
using Quests.Enums;

namespace Quests
{
    [Serializable]
    public class JsonQuestEntry
    {
        public string U;
        public long T;
        public QuestState S;
        public ItemEntry[] I;
        public QuestType[] Qt;
        public string[] InIt;
        public bool Is;
        public string Ic;

        /// <summary>
        /// The empty constructor lets a deserializer create the object before it fills the fields.
        /// </summary>
        public JsonQuestEntry()
        {
        }

        public JsonQuestEntry(QuestEntry entry)
        {
            U = entry.Uid;
            T = entry.Timestart;
            S = entry.State;
            // Each condition becomes one ItemEntry, and new arrays are built here, so later
            // changes to the entry's lists do not reach this object.
            I = entry.Conditions.Select(c => new ItemEntry(c)).ToArray();
            Qt = entry.QuestTypes.ToArray();
            InIt = entry.InterObjects.ToArray();
            Is = entry.IsShowed;
            Ic = entry.Icon;
        }
    }
}
