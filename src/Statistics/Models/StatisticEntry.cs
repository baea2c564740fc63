/*
 * Running totals for one statistic key: sum, number of additions and last value.
 */
using System;
using Quests.Enums;

namespace Statistics.Models
{
    [Serializable]
    public class StatisticEntry
    {
        public string Key;
        public double Total;
        public int Count;
        public double Last;

        public double this[ValueKeyEnum key]
        {
            get
            {
                switch (key)
                {
                    // Example: Add(2) then Add(4) gives Total 6, Count 2, Average 3, Last 4; with
                    // no additions the average is 0 rather than a division by zero.
                    case ValueKeyEnum.Average: return Count == 0 ? 0 : Total / Count;
                    case ValueKeyEnum.Count: return Count;
                    case ValueKeyEnum.Last: return Last;
                    // Any other key returns the total.
                    default: return Total;
                }
            }
        }

        public void Add(double value)
        {
            Total += value;
            Count++;
            Last = value;
        }
    }
}
