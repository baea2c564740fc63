/*
 * Scene component holding an island's authored anchor points for drop containers, enemies, trash,
 * resources and resources-on-island, plus the containers already built into the island. Each
 * GetPlaceFor method maps a place index to one of those transforms. Each GetMax method gives how
 * many exist, so callers choose indices from 0 to that count minus one.
 */
using System.Collections.Generic;
using System.Linq;
using DropContainers01;
using UnityEngine;

namespace Survival.Islands.Data
{
    public class EnvironmentModel : MonoBehaviour
    {
        [SerializeField] 
        public bool DisableGrass;
        
        [SerializeField]
        private Transform[] _placesForDropContainers;

        [SerializeField] 
        private Transform[] _placesForEnemy;

        [SerializeField] 
        private Transform[] _placesForTrash;

        [SerializeField] 
        private Transform[] _placesForResources;

        [SerializeField] 
        private DropContainerComponent[] _myDropContainers;

        [SerializeField] 
        private Transform[] _resOnIslandPlaces;
        
        /// <summary>
        /// Any index outside the array, including -1, falls back to this component's own transform
        /// instead of throwing. For example, with three places, index 3 returns the island root.
        /// The other GetPlaceFor methods follow the same rule.
        /// </summary>
        public Transform GetPlaceForDropContainer(int place)
        {
            return place < 0 || place >= _placesForDropContainers.Length ? transform : _placesForDropContainers[place];
        }

        public Transform GetPlaceForEnemy(int place)
        {
            return place < 0 || place >= _placesForEnemy.Length ? transform : _placesForEnemy[place];
        }

        public Transform GetPlaceForTrash(int place)
        {
            return place < 0 || place >= _placesForTrash.Length ? transform : _placesForTrash[place];
        }

        public Transform GetPlaceForResources(int place)
        {
            return place < 0 || place >= _placesForResources.Length ? transform : _placesForResources[place];
        }
        public Transform GetPlaceForResOnIsland(int place)
        {
            return place < 0 || place >= _resOnIslandPlaces.Length ? transform : _resOnIslandPlaces[place];
        }
        
        public int GetMaxTrashPlaces()
        {
            return _placesForTrash.Length;
        }

        /// <summary>
        /// ToList returns a new list, so callers can change it without touching the serialized
        /// array.
        /// </summary>
        public List<DropContainerComponent> GetMyDropContainers()
        {
            return _myDropContainers.ToList();
        }

        public int GetMaxEnemyPlaces()
        {
            return _placesForEnemy.Length;
        }

        public int GetMaxDropPlaces()
        {
            return _placesForDropContainers.Length;
        }

        /// <summary>
        /// Unlike the trash, enemy and drop counts, this returns 0 when the array is unassigned.
        /// </summary>
        public int GetMaxResourcesPlaces()
        {
            return _placesForResources != null ? _placesForResources.Length : 0;
        }
        public int GetMaxResOnIslandPlaces()
        {
            return _resOnIslandPlaces != null ? _resOnIslandPlaces.Length : 0;
        }
    }
}
