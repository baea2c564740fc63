/*
 * One step's progress: a key, the current and needed amounts, and whether it has finished.
 */
namespace Quests
{
    public struct StepProgress
    {
        public string Key;
        public int Now;
        public int Need;
        public bool IsFinish;

        public StepProgress(string key, int now, int need, bool isFinish)
        {
            Key = key;
            Now = now;
            Need = need;
            IsFinish = isFinish;
        }
    }
}
