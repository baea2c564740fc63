/*
 * Serializable duration split into days, hours, minutes and seconds, which Timer.GetTime converts
 * to seconds.
 */
using System;
using UnityEngine;

namespace Acme.Timer
{
    [Serializable]
    public class TimeDHMS
    {
        public int Days;
        public int Hours;
        public int Minutes;
        public int Seconds;
    }
}
