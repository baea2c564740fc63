/*
 * Range with a name, used for a characteristic's state intervals. Clone returns a new object with
 * the same name and bounds.
 */
using System;
using Survival.Helpers;

namespace Survival.Scales.DataBase
{
    [Serializable]
    public class RangeName : Range
    {
        public string Name;

        public RangeName(string name, int min, int max) : base(min, max)
        {
            Name = name;
        }

        public RangeName Clone()
        {
            return new RangeName(Name, Min, Max);
        }
    }
}
