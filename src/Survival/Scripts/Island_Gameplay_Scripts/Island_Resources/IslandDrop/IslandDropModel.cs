/*
 * Serializable drop setup for one island: amounts per resource type and a list of drop container
 * types. The constructor starts both lists empty.
 */
using System;
using System.Collections.Generic;
using Survival.Islands.ResOnIsland;
using Survival.Islands.ResOnIsland.Model;

namespace Survival.Islands.IslandDrop
{
    [Serializable]
    public class IslandDropModel
    {
        public string IslandIndex;
        public List<EnvieronmentRes> Res;
        public List<DropContainers01.TypeDropContainers> DropContainers;

        public IslandDropModel(string islandIndex)
        {
            IslandIndex = islandIndex;
            Res = new List<EnvieronmentRes>();
            DropContainers = new List<DropContainers01.TypeDropContainers>();
        }

        /// <summary>
        /// Pairs a ResType with the amount GetMaxResByType returns for it.
        /// </summary>
        [Serializable]
        public class EnvieronmentRes
        {
            public ResType ResType;
            public int ResAmount;

            /// <summary>
            /// Starts the amount at 0.
            /// </summary>
            public EnvieronmentRes(ResType resType)
            {
                ResType = resType;
                ResAmount = 0;
            }
            
            public EnvieronmentRes(ResType resType, int resAmount)
            {
                ResType = resType;
                ResAmount = resAmount;
            }
        }
        
    }
}
