/*
 * Advances world time by the frame time on every tick. It publishes the time and the day or night
 * state through observables registered with the observer manager. The state depends only on the
 * position within the current day. AddDay and SetTime go through the same Set path.
 */
using Observer;
using Observer.Models;
using Other.Enums;
using Save.Models;
using UnityEngine;
using Zenject;

namespace Other
{
    public class WorldTimeManager : ITickable
    {
        private readonly float _secondsInDay;
        private Observable<float> _time = new Observable<float>("WorldTime");
        private Observable<DayState> _day = new Observable<DayState>("Day");

        public WorldTimeManager(ObserverManager observers, WorldTime settings = null)
        {
            // A missing settings asset or a length that is not positive falls back to 1200
            // seconds.
            _secondsInDay = settings != null && settings.SecondsInDay > 0 ? settings.SecondsInDay : 1200f;
            observers.RegisterObservable(ref _time);
            observers.RegisterObservable(ref _day);
            // Sets the day state from the starting time value.
            Set(_time.Value);
        }

        public void Tick()
        {
            Set(_time.Value + Time.deltaTime);
        }

        public void AddDay(float days)
        {
            Set(_time.Value + days * _secondsInDay);
        }

        public void SetTime(PlayerJson json)
        {
            Set(json.CurrentWorldTime);
        }

        private void Set(float time)
        {
            _time.SetValue(time);
            // The first half of each day is Day. For example, with 1200 seconds, time 1500 gives
            // 300, which is Day, and 1900 gives 700, which is Night.
            var state = time % _secondsInDay < _secondsInDay / 2f ? DayState.Day : DayState.Night;
            if (_day.Value != state)
            {
                _day.SetValue(state);
            }
        }
    }
}
