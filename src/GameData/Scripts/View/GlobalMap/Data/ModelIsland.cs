/*
 * Describes one island row in IslandsSystem: its Index, the region and anchor it belongs to,
 * whether it starts open, and the quest string matched by GetModelsIsland.
 */
using System;
using Survival.Activities;
using Survival.Islands.Data;
using UnityEngine;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class ModelIsland
    {
        [HideInInspector] public string Header;
        public Index Island;
        public int Region;
        public int Anchor;
        public bool Open;
        public string QuestForOpen;
        public IslandTypes Type;
    }
}
