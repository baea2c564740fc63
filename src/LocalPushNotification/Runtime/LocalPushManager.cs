/*
 * Passes local push requests to a push provider. One-shot pushes go through with zero repeat delay
 * and count, and the delay for a push at a given hour of the day is computed here.
 */
using System;

namespace Push.Local
{
    public class LocalPushManager : IPushController
    {
        [Serializable]
        public class Settings
        {
        }

        private readonly IPushProvider _provider;

        public LocalPushManager(IPushProvider provider)
        {
            _provider = provider;
        }

        public void SendPush(int id, string title, string message, long delay)
        {
            _provider.SendPush(id, title, message, delay, 0, 0);
        }

        public void SendRepeatPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount)
        {
            _provider.SendPush(id, title, message, startDelay, repeatDelay, repeatCount);
        }

        // At the next such hour of the day.
        public void SendPushInHour(int id, string title, string message, int hour)
        {
            // Uses local time. For example, at 14:30 with hour 9, today's 9:00 has passed, so the
            // delay runs to 9:00 tomorrow, 66600 seconds.
            var now = DateTime.Now;
            var at = now.Date.AddHours(hour);
            // An hour equal to now rolls to the next day, and hours of 24 or more land on a later
            // day.
            SendPush(id, title, message, (long)(at > now ? at - now : at.AddDays(1) - now).TotalSeconds);
        }

        public void CancelPush(int id)
        {
            _provider.CancelPush(id);
        }

        public void CancelAllPush()
        {
            _provider.CancelAllPush();
        }
    }
}
