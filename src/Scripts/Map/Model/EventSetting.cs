/*
 * Serializable settings for one map event: a min and max time, hunger and thirst requirements, and
 * the pool of possible reward things.
 */
using Things.Models;
using System;
using System.Collections.Generic;

namespace Survival.Map.Model
{
    [Serializable]
    public class EventSetting
    {
        public string Uid;
        public int MinTime;
        public int MaxTime;
        public int Hunger;
        public int Thirst;
        public List<ThingType> Reward = new List<ThingType>();
    }
}
