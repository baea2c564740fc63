/*
 * Downloadable asset of IslandDropModel entries keyed by island index string. Both lookups fall
 * back to the first list entry and log an error when the island is missing. GetMaxResByType also
 * falls back to that island's first resource entry when the type is missing.
 */
using System.Collections.Generic;
using Survival.Islands.ResOnIsland;
using Survival.Islands.ResOnIsland.Model;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.IslandDrop
{
    [CreateAssetMenu(menuName = "Islands/IslandDrop", fileName = "IslandDrop")]
    public class IslandDropData : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_list")]
        [SerializeField] private List<IslandDropModel> _list;
        
        public int GetMaxResByType(string islandIndex, ResType type)
        {
            var res = _list.Find(x => x.IslandIndex == islandIndex);

            if (res == null)
            {
                Debug.LogError($"не задано значение для острова {islandIndex} в таблице IslandDrop, будет использовать значение для 1.1");
                // An empty list makes this index throw ArgumentOutOfRangeException.
                res = _list[0];
            }
            
            var elem = res.Res.Find(x => x.ResType == type);

            if (elem == null)
            {
                Debug.LogError($"не задано значение типа ресурсов {type} для острова {islandIndex} в таблице IslandDrop, будет использовать первое");
                elem = res.Res[0];
            }

            // If the island lists Wood 5 and Stone 3, asking for Stone returns 3. Asking for a
            // type that is not listed returns the first entry's amount, 5.
            return elem.ResAmount;
        }

        public List<DropContainers01.TypeDropContainers> GetDropContainers(string islandIndex)
        {
            var dropContainers = _list.Find(x => x.IslandIndex == islandIndex);

            if (dropContainers == null)
            {
                Debug.LogError($"не заданы дропконтейнеры для острова {islandIndex} в таблице IslandDrop, будет использовать значение для 1.1");
                dropContainers = _list[0];
            } 
            
            // Returns the stored list itself, not a copy, so callers that change it change the
            // asset.
            return dropContainers.DropContainers;
        }

    }
    
}
