/*
 * Tracks when the next reward is due as an absolute timestamp in the data service. It also stores
 * the offset between the local UTC clock and the fetched timestamp source. Delay gives the time
 * left, using the fetched time when it is valid and otherwise the local clock corrected by the
 * stored offset. Initialize subscribes to fetch results and requests a fetch. Each successful
 * fetch refreshes the offset, and each failed one schedules another attempt, until Dispose
 * unsubscribes.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Interfaces;
using Acme.Timestamps.Signals;
using Acme.Utils;
using UnityEngine;
using Zenject;

namespace Acme.Rewards.Controllers
{
    public class RewardStopwatch : IInitializable, IDisposable
    {
        /// <summary>
        /// Key of the absolute due time, on the same scale as ITimestamp.Timestamp.
        /// </summary>
        private const string TimestampForReward = "acme.Rewards.Timestamp";
        /// <summary>
        /// Key of LocalTime minus the fetched timestamp. It is saved on each successful fetch and
        /// on each Reset made with valid time.
        /// </summary>
        private const string TimestampOffset = "acme.Rewards.TimestampOffset";

        private readonly IDataService _dataService;
        private readonly ITimestamp _datetime;
        private readonly OnTimeFetched _onTimeFetched;
        private readonly Settings _settings;

        [Inject]
        public RewardStopwatch(
            IDataService dataService,
            ITimestamp datetime,
            OnTimeFetched onTimeFetched,
            Settings settings)
        {
            _dataService = dataService;
            _datetime = datetime;
            _onTimeFetched = onTimeFetched;
            _settings = settings;
        }

        private static long LocalTime => TimeUtil.GetUtcSeconds();
        public bool IsDone => Delay == 0;

        public void Initialize()
        {
            _onTimeFetched.Listen(OnTimeFetched);
            _datetime.Refresh();
        }

        public void Dispose()
        {
            _onTimeFetched.Unlisten(OnTimeFetched);
        }

        public long Delay
        {
            get
            {
                if (_datetime.IsValid)
                {
                    // Example: due at 1000 with a fetched time of 940 gives 60, and any fetched
                    // time past 1000 gives 0.
                    return Max(0, RewardTimestamp() - _datetime.Timestamp);
                }

                // Offline, LocalTime minus the stored offset estimates the fetched clock. For
                // example, due 1000, local 1100 and offset 150 give 1000 - 950 = 50.
                var time = Max(0, RewardTimestamp() - (LocalTime - _dataService.GetLong(TimestampOffset)));

                // Under 5 left, including 0, this returns -1. Since IsDone needs exactly 0, the
                // offline branch never reports done.
                return time < 5 ? -1 : time;
            }
        }

        private long RewardTimestamp()
        {
            // When no due time is stored yet, the first reward is scheduled FirstRewardDelay after
            // now.
            if (_dataService.Has(TimestampForReward))
                return _dataService.GetLong(TimestampForReward);

            // Reset writes only when the fetched time is valid. Without it the key stays missing,
            // and the next read computes the due time again from the current clock.
            Reset(_settings.FirstRewardDelay);

            // The computed value is returned directly because the write above may not have
            // happened. A Timestamp of -1 falls back to the local clock.
            return (_datetime.Timestamp == -1 ? LocalTime : _datetime.Timestamp) + _settings.FirstRewardDelay;
        }

        public void Reset(long delay = -1)
        {
            // A delay of -1 selects RewardDelay, and any other value is used as given.
            if (_datetime.IsValid)
            {
                if (delay == -1)
                    delay = _settings.RewardDelay;
                _dataService.SetLong(TimestampForReward, _datetime.Timestamp + delay);
                _dataService.SetLong(TimestampOffset, LocalTime - _datetime.Timestamp);
            }

            // A fetch is requested even when nothing was written, so a later read can store the
            // due time once time is valid.
            _datetime.Refresh();
        }

        private static long Max(long a, long b)
        {
            return a <= b ? b : a;
        }

        private void OnTimeFetched(bool isValid, long timestamp)
        {
            // Storing the offset here keeps offline Delay estimates aligned with the latest
            // fetched clock.
            if (isValid)
                _dataService.SetLong(TimestampOffset, LocalTime - _datetime.Timestamp);
            else
                _datetime.Refresh(_settings.DelayToRefreshTimestampIfFail);
        }

        /// <summary>
        /// FirstRewardDelay and RewardDelay are added directly to timestamps, so they share the
        /// timestamps' unit.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public float DelayToRefreshTimestampIfFail = 5;

            public long FirstRewardDelay = 14400;

            public long RewardDelay = 86400;
        }
    }
}
