/*
 * Serializable quest data. Quest is the fixed definition read from the database, and
 * QuestConditionEntry is one of its condition templates. QuestEntry is the per-player runtime
 * record: built from a Quest with fresh copies of its types, interaction object names and
 * conditions, or rebuilt from stored fields.
 */
using System.Collections.Generic;
using System.Linq;
using Things.Models;
using Quests.Enums;
using UnityEngine;
using UnityEngine.Serialization;

namespace Quests
{
    [System.Serializable]
    public class Quest
    {
        /// <summary>
        /// Unity loads serialized data stored under the field name "Name" into Uid.
        /// </summary>
        [FormerlySerializedAs("Name")] public string Uid;
        public System.Collections.Generic.List<QuestType> QuestTypes = new System.Collections.Generic.List<QuestType>();
        public Sprite Icon;
        public int Exp;
        public bool Message;
        public bool Quiet;
        public List<Ingredient> Rewards;

        public List<QuestConditionEntry> Conditions;
        public System.Collections.Generic.List<SelectSteps> InteractableSelect = new System.Collections.Generic.List<SelectSteps>();
        public System.Collections.Generic.List<string> InteractionObjects = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<Ingredient> ItemsStarts = new System.Collections.Generic.List<Ingredient>();
        public int TutorialDelay;
        /// <summary>
        /// Read by EventQuestStarter: a statistic name, optionally followed by '.' and an integer
        /// threshold.
        /// </summary>
        public string EventStart;

        /// <summary>
        /// Counts every MainSteps item across all InteractableSelect steps, then adds 2; steps with
        /// 3 and 1 main steps give 6, and an empty list gives 2.
        /// </summary>
        public int LastStepNumber() =>
            InteractableSelect.SelectMany(step => step.MainSteps, (step, main) => main).Count() + 2;

        [System.Serializable]
        public enum Type
        {
            /// <summary>
            /// NewHudQuestManager treats Last as the first type of a not-yet-available quest and
            /// shows "QuestSoon".
            /// </summary>
            Other, Island, Build, BuildInStation, Anchor, Last, Superbox, Main
        }
    }

    [System.Serializable]
    public class QuestConditionEntry
    {
        public string Key;
        public string KeyIcon;
        public bool IsBaseStep;
        public bool InInventory;
        /// <summary>
        /// Only visible conditions count toward the HUD counter and choose its icon.
        /// </summary>
        public bool Visible;
        public ValueKeyEnum ValueKey;
        public double Value;
    }

    [System.Serializable]
    public class QuestEntry
    {
        public string Uid;
        public long Timestart;
        public QuestState State;
        public List<ConditionEntry> Conditions;
        public System.Collections.Generic.List<QuestType> QuestTypes;
        public List<string> InterObjects;
        public bool IsShowed;
        public string Icon;
        public string EventStart;

        public QuestEntry(Quest q)
        {
            Uid = q.Uid;
            // Local-time ticks taken when the entry is created.
            Timestart = System.DateTime.Now.Ticks;
            Conditions = new List<ConditionEntry>();
            State = QuestState.Awake;
            EventStart = q.EventStart;
            // Condition order follows the definition, which SetCounter relies on when matching by
            // index; Conditions, QuestTypes, InteractionObjects and Icon must be non-null here.
            foreach (var q1 in q.Conditions)
            {
                Conditions.Add(new ConditionEntry(q1));
            }

            QuestTypes = new List<QuestType>();
            foreach (var q1 in q.QuestTypes)
            {
                // Each type is copied into a new object, so changing the entry's types leaves the
                // definition unchanged.
                QuestTypes.Add(new QuestType(q1.Type, q1.Parameter));
            }

            Icon = q.Icon.name;
            InterObjects = new List<string>();
            foreach (var iter in q.InteractionObjects)
            {
                InterObjects.Add(iter);
            }
        }

        /// <summary>
        /// Uses the given lists as they are, without copying, and leaves EventStart null.
        /// </summary>
        public QuestEntry(string uid, long timestart, QuestState state, List<ConditionEntry> conditions,
            List<QuestType> questTypes, List<string> interObjects, bool isShowed, string icon)
        {
            Uid = uid;
            Timestart = timestart;
            State = state;
            Conditions = conditions;
            QuestTypes = questTypes;
            InterObjects = interObjects;
            IsShowed = isShowed;
            Icon = icon;
        }
    }
}
