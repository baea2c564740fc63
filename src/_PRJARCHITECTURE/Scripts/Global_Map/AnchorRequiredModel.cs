/*
 * Serializable requirement data for one anchor, keyed by Uid. AnchorRequired reads only the first
 * entry of Requirements, falling back to the first model's entry for unknown anchors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class AnchorRequiredModel
    {
        public int Uid;
        public List<Requirement> Requirements;
        
        [Serializable]
        public class Requirement
        {
            public string Uid;
            public bool IsConstructions;
            public bool IsCost;
            public int Count;
            public int Food;
            public int Water;
        }
    }
}
