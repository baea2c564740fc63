/*
 * Tracks countdown timers whose durations come from the Timers asset and whose start times are
 * saved as JSON under one data-service key. The current time is a base Unix time plus the seconds
 * since startup elapsed after that base was taken, so it keeps advancing without another fetch.
 * The constructor loads saved entries and then fetches server time while blocking. ActiveTimer
 * records a start and saves, and GetTime returns the seconds remaining. CheckFinish runs the
 * completion callback once server time is known, or fetches it and runs the error callback on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Utils;
using UnityEngine;

namespace Acme.Timer
{
    public class TimersManager
    {
        private const string TimersProgressEntry = "Timers.Progress";

        private readonly Timers _timers;

        private List<TimerEntry> _entries = new List<TimerEntry>();
        private readonly IDataService _service;

        /// <summary>
        /// Recomputed before each use as ServerTime plus the seconds elapsed since LocalTime was
        /// read.
        /// </summary>
        private long CurrentTime;
        private long ServerTime;
        private long LocalTime;
        /// <summary>
        /// Set only by a fetch that returns without error. Until then, ActiveTimer records device
        /// time instead of the server-based clock.
        /// </summary>
        private bool isServerTime;
        private double TimeGame;

        private Action completeCheck;
        private Action errorCheck;

        private string ServerUrl;

        public TimersManager(Timers timers, IDataService service)
        {
            _timers = timers;
            _service = service;
            // Starts from the device's Unix seconds so GetTime works before any server reply, and
            // LocalTime is read alongside it as the matching startup reading.
            ServerTime = (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            LocalTime = (long)Time.realtimeSinceStartup;
            Load();
            UpdateServerTime();
        }

        private void UpdateServerTime()
        {
            Debug.Log("+++");
            WWW www = new WWW(ServerUrl);

            // Blocks the calling thread until the request completes, and nothing else on that
            // thread runs in the meantime.
            while (!www.isDone)
            {

            }

            if (string.IsNullOrEmpty(www.error))
            {
                isServerTime = true;
                try
                {
                    // The response body must parse as a whole number. Any other text goes to the
                    // error callback.
                    ServerTime = Convert.ToInt64(www.text);
                    Debug.Log(ServerTime);

                    // LocalTime is re-read together with the new ServerTime, so later readings
                    // measure from the reply.
                    LocalTime = (long)Time.realtimeSinceStartup;

                    // Both callbacks are null until CheckFinish sets them, so the fetch made by
                    // the constructor reports to no one.
                    if (completeCheck != null)
                    {
                        completeCheck();
                    }
                }
                catch (FormatException ex)
                {
                    Debug.LogError("Нет времени с сервера " + ex.Message);
                    if (errorCheck != null)
                    {
                        errorCheck();
                    }
                }
            }
            else
            {
                if (errorCheck != null)
                {
                    errorCheck();
                }
            }

        }

        public void ActiveTimer(string uid, long startDelay = 0)
        {
            // SingleOrDefault yields null for an unknown uid and throws on duplicate entries.
            TimerEntry entry = _entries.SingleOrDefault(x => x.Uid == uid);


            // Without server time, the start is the device's current Unix time.
            entry.LastTime = (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            if (isServerTime)
            {
                CurrentTime = ServerTime + (long)Time.realtimeSinceStartup - LocalTime;
                // startDelay moves the start earlier, so the timer ends that many seconds sooner.
                // For example, current time 1000 with a delay of 30 stores 970.
                entry.LastServerTime = CurrentTime - startDelay;
                entry.LastTime = entry.LastServerTime;
            }

            Save();
        }

        public long GetTimePassed(string uid)
        {

            Timer timer = _timers.Get(uid);
            // Duration minus the time remaining. For example, a 600-second timer with 200 left has
            // passed 400.
            return timer.GetTime() - GetTime(uid);
        }

        public void CheckFinish(Action compleAction, Action notEnternetAction)
        {

            Debug.Log("+");
            completeCheck = compleAction;
            errorCheck = notEnternetAction;

            // If server time is already known the completion callback runs at once. Otherwise a
            // fresh blocking fetch decides which callback runs.
            if (isServerTime)
            {
                Debug.Log("++");
                completeCheck();
            }
            else
            {
                UpdateServerTime();
            }

        }

        public bool IsFinish(string uid)
        {
            // A timer never activated has LastTime 0, so its remaining time is far below zero and
            // it counts as finished.
            return GetTime(uid) <= 0;
        }

        public long GetTime(string uid)
        {

            TimerEntry entry = _entries.SingleOrDefault(x => x.Uid == uid);
            Timer timer = _timers.Get(uid);

            CurrentTime = ServerTime + (long)Time.realtimeSinceStartup - LocalTime;

            // Example: started at 1000 with a duration of 600 and now 1300 gives 300 left. The
            // value goes negative once the timer has expired.
            return entry.LastTime + timer.GetTime() - CurrentTime;
        }

        private void Load()
        {
            if (_service.Has(TimersProgressEntry))
            {

                // Saved entries are added first, and any definition without one then gets a fresh
                // entry with zero times.
                TimerJson json = _service.GetObject<TimerJson>(TimersProgressEntry);
                foreach (JsonTimerEntry jsonTimerEntry in json.Timers)
                {
                    _entries.Add(new TimerEntry(jsonTimerEntry));
                }
                foreach (Timer timer in _timers.GetAll())
                {
                    if (!Has(timer.Uid))
                        _entries.Add(new TimerEntry(timer));
                }
            }
            else
            {
                foreach (Timer timer in _timers.GetAll())
                {
                    // With nothing saved, each definition gets a fresh entry. The loop returns as
                    // soon as a definition's uid already has an entry.
                    if (Has(timer.Uid))
                        return;

                    TimerEntry entry = new TimerEntry(timer);
                    _entries.Add(entry);
                }
            }
        }

        private bool Has(string uid)
        {
            return _entries.Any(f => f.Uid == uid);
        }

        private void Save()
        {
            // An empty list deletes the stored key instead of writing an empty array.
            if (_entries.Count > 0)
            {
                _service.SetObject(TimersProgressEntry, new TimerJson(_entries));
                _service.Save();
            }
            else
            {
                _service.Delete(TimersProgressEntry);
            }
        }
    }
}
