/*
 * Settings asset with per-island-type place limits, environment enemy entries and trash entries.
 * The three GetMax methods share GetPlace and return 0 for any island type without a MaxPlaces
 * entry. GetAvailableTrash returns the trash entries as a new list, so callers can change that
 * list without touching the asset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Settings/Islands objects settings", fileName = "IslandsObjectSettings")]
    public class IslandsEnvironmentObjects : ScriptableObject
    {
        [SerializeField] private MaxPlaces[] _maxPlaces;

        [Header("Островная живность и окружение")]
        [SerializeField] private Enemy[] _enemy;

        [SerializeField] private Trashes[] _trashes;

        public int GetMaxEnemiesPlacesForIsland(IslandTypes type)
        {            
            var place = GetPlace(type);
            return place != null ? place.MaxEnemy: 0;
        }
        
        public int GetMaxTrashPlacesForIsland(IslandTypes type)
        {
            var place = GetPlace(type);
            return place != null ? place.MaxTrash : 0;
        }

        public int GetMaxContainerPlacesForIsland(IslandTypes type)
        {
            var place = GetPlace(type);
            return place != null ? place.MaxContainer : 0;
        }

        /// <summary>
        /// FirstOrDefault picks the first matching entry when types repeat, and returns null when
        /// none match.
        /// </summary>
        private MaxPlaces GetPlace(IslandTypes island) =>
            _maxPlaces.FirstOrDefault(x => x.ForIsland == island);

        public List<Trashes> GetAvailableTrash() =>
            _trashes.ToList();

        /// <summary>
        /// Trash uid with a Probability value.
        /// </summary>
        [System.Serializable]
        public class Trashes
        {
            public string Uid;
            public int Probability;
        }

        /// <summary>
        /// Private, so its limits are reachable only through the GetMax methods.
        /// </summary>
        [System.Serializable]
        private class MaxPlaces
        {
            public IslandTypes ForIsland;
            public int MaxEnemy;
            public int MaxTrash;
            public int MaxContainer;
        }
    }
}
