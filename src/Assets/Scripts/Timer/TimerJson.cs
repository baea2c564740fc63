/*
 * Serializable form of timer progress. Each TimerEntry becomes a JsonTimerEntry, so the whole list
 * is stored as one object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Utils.Extensions;
using UnityEngine;

namespace Acme.Timer
{
    [Serializable]
    public class TimerJson
    {
        public JsonTimerEntry[] Timers;

        public TimerJson(List<TimerEntry> entries)
        {
            Timers = entries.Select((entry => new JsonTimerEntry(entry))).ToArray();
        }
    }
}
