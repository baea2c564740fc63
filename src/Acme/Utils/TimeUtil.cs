/*
 * Gives the Unix time in seconds and a clock-style text for a duration.
 */
using System;

namespace Acme.Utils
{
    public static class TimeUtil
    {
        public static long GetUtcSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// Negative input shows as zero, and hours appear only when there are any: 125 gives 02:05
        /// and 3725 gives 01:02:05.
        /// </summary>
        public static string GetHMSFromSecons(this int seconds)
        {
            var time = TimeSpan.FromSeconds(Math.Max(0, seconds));
            var hours = (int)time.TotalHours;
            return hours > 0
                ? $"{hours:D2}:{time.Minutes:D2}:{time.Seconds:D2}"
                : $"{time.Minutes:D2}:{time.Seconds:D2}";
        }

        /// <summary>
        /// Treats its argument as ticks, ten million a second, and drops the fractional second.
        /// </summary>
        public static string GetHMSFromSecons(this long ticks)
        {
            return GetHMSFromSecons((int)(ticks / TimeSpan.TicksPerSecond));
        }
    }
}
