/*
 * Runtime progress of one timer: its uid, the start time last recorded, and the server time that
 * start was set from. It is built either from saved JSON or, with both times zero, from a timer
 * definition that has no saved progress.
 */
namespace Acme.Timer
{
    public class TimerEntry
    {
        public string Uid;
        public long LastTime;
        public long LastServerTime;

        public TimerEntry(JsonTimerEntry timer)
        {
            Uid = timer.Uid;
            LastTime = timer.LastTime;
            LastServerTime = timer.LastServerTime;
        }

        public TimerEntry(Timer timer)
        {
            Uid = timer.Uid;
            LastTime = 0;
            LastServerTime = 0;
        }
    }
}
