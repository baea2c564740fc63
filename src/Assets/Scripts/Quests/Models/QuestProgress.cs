/*
 * A snapshot of a quest's progress: its Uid and the progress of each step.
 */
namespace Quests
{
    public struct QuestProgress
    {
        public string Uid;
        public StepProgress[] Steps;

        public QuestProgress(string uid, StepProgress[] steps)
        {
            Uid = uid;
            Steps = steps;
        }
    }
}
