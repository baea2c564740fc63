/*
 * The serializable form of a timer entry: its Uid together with its last local time and last
 * server time.
 */
using System;

namespace Acme.Timer
{
    [Serializable]
    public class JsonTimerEntry
    {
        public string Uid;
        public long LastTime;
        public long LastServerTime;

        public JsonTimerEntry(TimerEntry entry)
        {
            Uid = entry.Uid;
            LastTime = entry.LastTime;
            LastServerTime = entry.LastServerTime;
        }
    }
}
