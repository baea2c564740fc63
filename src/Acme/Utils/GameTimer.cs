/*
 * Counts down numbered timers each frame and fires EndGameTimer with a timer's id when it runs
 * out, removing the timer first. Timers from Start are saved through IDataService under one key,
 * together with a timestamp and the last id given out. Construct reloads them and takes the time
 * spent away from the game off those that count real time, so such a timer can expire on the first
 * frame. Pausable timers stand still while Pause is on and run on scaled time; the others run on
 * unscaled time.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Installers;
using UnityEngine;
using Zenject;

namespace Acme.Utils
{
    public class GameTimer : MonoBehaviour
    {
        private const string SAVE_KEY = "GameTimer.Timers";

        private readonly List<Entry> _timers = new List<Entry>();
        private EndGameTimer _endGameTimer;
        private IDataService _dataService;
        private Saved _saved;

        public bool IsPause { get; private set; }

        [Inject]
        private void Construct(EndGameTimer endGameTimer, IDataService dataService, Pause pause)
        {
            _endGameTimer = endGameTimer;
            _dataService = dataService;
            pause.Listen(value => IsPause = value);
            // With no save, At stays 0 and offline is huge, but there are then no timers to
            // subtract it from.
            _saved = dataService.GetObject<Saved>(SAVE_KEY) ?? new Saved();
            var offline = (float)TimeSpan.FromTicks(DateTime.UtcNow.Ticks - _saved.At).TotalSeconds;
            foreach (var timer in _saved.Timers)
            {
                timer.Left -= timer.RealTime ? offline : 0f;
                _timers.Add(timer);
            }
        }

        /// <summary>
        /// Ids come from LastId, which is saved with the timers, so ids keep rising instead of
        /// starting over.
        /// </summary>
        public int Start(float time, bool pausable = false, bool realTime = true) => Add(time, pausable, realTime, true);

        /// <summary>
        /// This timer is never saved, pauses with the game and is not shortened by offline time.
        /// </summary>
        public int StartWithoutSave(float time) => Add(time, true, false, false);

        public void StopTimer(int id)
        {
            var timer = Find(id);
            if (timer != null)
            {
                Remove(timer);
            }
        }

        public void AddTicks(int id, long seconds)
        {
            var timer = Find(id);
            if (timer == null)
            {
                return;
            }

            timer.Left += seconds;
            timer.Total += seconds;
            Persist(timer);
        }

        public float GetRemainingTime(int id) => Find(id)?.Left ?? 0f;

        public int GetRemainingTimeInInteger(int id) => Mathf.CeilToInt(GetRemainingTime(id));

        /// <summary>
        /// Gives the whole seconds elapsed, truncated: with Total 60 and Left 15.5 it returns 44,
        /// and an unknown id gives 0.
        /// </summary>
        public int GetTimeInInteger(int id)
        {
            var timer = Find(id);
            return timer == null ? 0 : (int)(timer.Total - timer.Left);
        }

        public long GetSecondsNow() => (long)Time.realtimeSinceStartup;

        private int Add(float time, bool pausable, bool realTime, bool save)
        {
            var timer = new Entry { Id = ++_saved.LastId, Total = time, Left = time, Pausable = pausable, RealTime = realTime, Save = save };
            _timers.Add(timer);
            Persist(timer);
            return timer.Id;
        }

        private Entry Find(int id) => _timers.Find(t => t.Id == id);

        private void Remove(Entry timer)
        {
            _timers.Remove(timer);
            Persist(timer);
        }

        private void Update()
        {
            // Loops over a copy because Remove and the signal's handlers may change the list. The
            // Contains check skips a timer that a handler stopped earlier in the same frame.
            foreach (var timer in _timers.ToArray())
            {
                if (timer.Pausable && IsPause)
                {
                    continue;
                }

                timer.Left -= timer.Pausable ? Time.deltaTime : Time.unscaledDeltaTime;
                if (timer.Left <= 0f && _timers.Contains(timer))
                {
                    Remove(timer);
                    _endGameTimer.Fire(timer.Id);
                }
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                Persist();
            }
        }

        private void OnDestroy() => Persist();

        private void Persist(Entry changed = null)
        {
            // Does nothing before Construct has run or for a timer started without saving; a call
            // with no timer saves the whole set.
            if (_dataService == null || changed != null && !changed.Save)
            {
                return;
            }

            _saved.At = DateTime.UtcNow.Ticks;
            _saved.Timers = _timers.FindAll(t => t.Save);
            _dataService.SetObject(SAVE_KEY, _saved);
        }

        [Serializable]
        private class Entry
        {
            public int Id;
            public float Total;
            public float Left;
            public bool Pausable;
            public bool RealTime;
            public bool Save;
        }

        [Serializable]
        private class Saved
        {
            public int LastId;
            public long At;
            public List<Entry> Timers = new List<Entry>();
        }
    }
}
