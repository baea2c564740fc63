/*
 * One directed edge of the anchor graph: the start Anchor, the target To and the travel Time.
 */
using System;
using UnityEngine;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class AnchorsTripModel
    {
        [HideInInspector] public string Header;
        public int Anchor;
        public int To;
        public int Time;
        
    }
}
