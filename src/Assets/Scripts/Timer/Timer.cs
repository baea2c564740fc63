/*
 * Serializable timer definition made of a uid and a TimeDHMS duration, which GetTime converts to
 * whole seconds.
 */
using System;
using UnityEngine;

namespace Acme.Timer
{
    [Serializable]
    public class Timer
    {
        public string Uid;
        public TimeDHMS Time;

        public long GetTime()
        {
            // TimeSpan normalizes overflowing parts, so 0 days, 0 hours, 90 minutes and 0 seconds
            // gives 5400.
            return (long)new TimeSpan(Time.Days, Time.Hours, Time.Minutes, Time.Seconds).TotalSeconds;
        }
    }
}
