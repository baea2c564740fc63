/*
 * Serializable requirement record for one island: required items by uid and count, each with a
 * Constructions flag, a Water/Food/Time cost, and a Prize with its ProbalityPrize.
 */
using System.Collections.Generic;
using Survival.Activities;

namespace Survival.Islands.Data
{
    [System.Serializable]
    public class IslandRequiredModel
    {
        public Index Index;
        public List<Requirement> Requirements;
        public CostModel Cost;
        public string Prize;
        public int ProbalityPrize;

        [System.Serializable]
        public class Requirement
        {
            public string Uid;
            public int Count;
            public bool Constructions;
        }

        [System.Serializable]      
        public class CostModel
        {
            public int Water;
            public int Food;
            public int Time;
        }
    }
}
