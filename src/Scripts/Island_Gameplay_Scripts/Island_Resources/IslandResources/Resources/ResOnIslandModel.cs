/*
 * Serializable resource state for one island, keyed by an island index string. The constructor
 * creates an empty Resources list but leaves ShowItems null.
 */
using System.Collections.Generic;
using Survival.Islands.ResOnIsland.Model;

namespace Survival.Islands.ResOnIsland
{
    [System.Serializable]
    public class ResOnIslandModel
    {
        public string IslandIndex;
        public List<Res> Resources;
        public List<string> ShowItems;

        public ResOnIslandModel(string islandIndex)
        {
            IslandIndex = islandIndex;
            Resources = new List<Res>();
        }
    }
}
