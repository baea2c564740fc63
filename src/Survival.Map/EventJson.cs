/*
 * A serializable plain data class holding five public fields and no behaviour.
 */
using System;

namespace Survival.MapEvents
{
    [Serializable]
    public class EventJson
    {
        public string U;
        public long T;
        public bool S;
        public string[] R;
        public int D;
    }
}
