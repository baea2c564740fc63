/*
 * One way an effect can end. Only EndType.signal is acted on, with EndValue as the signal name.
 */
using System;

namespace Survival.Scales.DataBase
{
    [Serializable]
    public class EndEffect
    {
        public EndType End;
        public string EndValue;
        public string EndSignal;
    }
}
