/*
 * Record of one characteristic change: effect type, goal, value and a source that defaults to an
 * empty string.
 */
using System;
using Survival.Scales.Interfaces;

namespace Survival.Scales
{
    public class ChangesData
    {
        public string Source;
        public DataBase.EffectType Type;
        public int Goal;
        public int Value;

        public ChangesData(DataBase.EffectType type, int goal, int value, string source = "")
        {
            Source = source;
            Type = type;
            Goal = goal;
            Value = value;
        }
    }
}
