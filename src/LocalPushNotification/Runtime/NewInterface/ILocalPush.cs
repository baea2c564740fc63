/*
 * Schedules and cancels local notifications by id, with delays given as long values. Ids come
 * either as LocalPushIDs or as raw ints, and the repeat variant takes a start delay and a repeat
 * interval.
 */
namespace Push.Local
{
    public interface ILocalPush
    {
        void SendPush(LocalPushIDs id, string title, string message, long delay);

        void SendPush(int id, string title, string message, long delay);

        void SendRepeatPush(LocalPushIDs id, string title,
            string message, long startDelay, long repeatDelay);        

        void SendPushInHour(LocalPushIDs id, string title, string message, int hour);        

        void CancelPush(LocalPushIDs id);
        void CancelPush(int id);

        void CancelAllPush();
    }
}
