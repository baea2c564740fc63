/*
 * Groups the six quest signals into one injectable object, so a consumer can take a single
 * dependency and listen to or fire any of them.
 */
namespace Quests.Signals
{
    public class QuestSignals
    {
        public readonly QuestAwake Awake;
        public readonly QuestStart Start;
        public readonly QuestFinish Finish;
        public readonly QuestDone Done;
        public readonly QuestChange Change;
        /// <summary>
        /// Unlike the others, this one carries a quest id together with an int.
        /// </summary>
        public readonly QuestStepStart QuestStepStart;

        public QuestSignals(QuestAwake awake, QuestStart start, QuestFinish finish, QuestDone done,
            QuestChange change, QuestStepStart questStepStart)
        {
            Awake = awake;
            Start = start;
            Finish = finish;
            Done = done;
            Change = change;
            QuestStepStart = questStepStart;
        }
    }
}
