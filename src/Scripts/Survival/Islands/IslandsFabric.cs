/*
 * Builds IslandManager instances, either from a fresh IslandModel or from a stored one, and
 * generates the random content a fresh model carries. CreateIsland looks up the island type,
 * places the island at a fixed distance from its anchor, caps the enemy list to the enemy places
 * and draws random trash, then hands the model and a shared "Islands" parent to the manager. Drop
 * containers are built on request, from the drop table or from the tutorial chest list, each by
 * loading a prefab and taking its DropContainerComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Ai.Enemy.Models;
using DefaultNamespace.Survival.Islands;
using DropContainers01;
using ResourceManager;
using Survival.Ai.Enemy;
using Survival.Activities;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.Helpers;
using Survival.Islands.Data;
using Survival.Islands.Data.Drop;
using Survival.Islands.Data.Enemies;
using Survival.Islands.IslandDrop;
using Survival.Islands.View;
using UnityEngine;
using Zenject;

namespace Survival.Islands
{
    public class IslandsFabric
    {
        /// <summary>
        /// Distance from the anchor at which islands are placed; bunkers use two thirds of it.
        /// </summary>
        public const float MAX_DISTANCE = 400;
        private float _lastAngle;
        private Transform _parent;
        
        private readonly DiContainer _di;
        private readonly IslandsEnvironmentObjects _environmentObjects;
        private readonly DropPrefabs _dropPrefabs;
        private readonly EnemiesOnIslands _enemiesOnIslands;
        
        /// <summary>
        /// Not readonly, because GetPosition searches the scene for it when none was injected.
        /// </summary>
        private MapIslandGenerator _mapIslandGenerator;
        private readonly IslandsSystem _islandsSystem;
        private readonly IslandDropData _islandDropData;

        public IslandsFabric(DiContainer di, IslandsEnvironmentObjects environmentObjects,
                             DropPrefabs dropPrefabs, EnemiesOnIslands enemiseOnIslands
                           , MapIslandGenerator mapIslandGenerator, IslandsSystem islandsSystem
                           , IslandDropData islandDropData)
        {
            _di = di;
            _environmentObjects = environmentObjects;
            _dropPrefabs = dropPrefabs;
            _enemiesOnIslands = enemiseOnIslands;
            _mapIslandGenerator = mapIslandGenerator;
            _islandsSystem = islandsSystem;
            _islandDropData = islandDropData;
        }

        /// <summary>
        /// Created on first use and reused, so all islands share one root; if that root is
        /// destroyed, Unity's null check makes a new one.
        /// </summary>
        private Transform GetParent()
        {
            if (_parent == null)
            {
                _parent = new GameObject("Islands").transform;
            }

            return _parent;
        }

        public IslandManager CreateIsland(Index index, Action save)
        {
            // The manager is injected before CreateIsland, since that method reads injected fields
            // straight away.
            var manager = new IslandManager(save);
            _di.Inject(manager);
            var islandType = _islandsSystem.GetModelIsland(index).Type;
            manager.CreateIsland(new IslandModel(islandType, index, GetPosition(index))
            {
                Enemies = CreateEnemies(index, islandType),
                Trash = CreateTrash(_environmentObjects.GetAvailableTrash(),
                    _environmentObjects.GetMaxTrashPlacesForIsland(islandType)),
            }, GetParent());
            return manager;
        }

        /// <summary>
        /// Zero enemy places gives an empty list. More enemies than places keeps the first ones in
        /// order, so 5 enemies and 3 places keep entries 0 to 2. Otherwise the list from GetEnemies
        /// is returned as it is.
        /// </summary>
        private List<EnemyIndex> CreateEnemies(Index index, IslandTypes type)
        {
            var createEnemies = _enemiesOnIslands.GetEnemies(index);
            var maxPlacesForEnemies = _environmentObjects.GetMaxEnemiesPlacesForIsland(type);
            var count = createEnemies.Count;
            if (maxPlacesForEnemies == 0)
            {
                return new List<EnemyIndex>();
            }
            if (count> maxPlacesForEnemies)
            {
                Debug.LogErrorFormat("Врагов больше чем мест для них !!! Для острова '{0}', и индекса = {1}\n Врагов - {2}, мест - {3}\nИспользуем только первые {3}", type.ToString(), index.GetUid(), count, maxPlacesForEnemies);
                count = maxPlacesForEnemies;
                List<EnemyIndex> cut = new List<EnemyIndex>();
                for (int i = 0; i < count; i++)
                {
                    cut.Add(createEnemies[i]);
                }
                createEnemies = cut;
            }

            Debug.LogFormat("[IslandFabric] Create {0} enemies\n for island {1}",createEnemies.Count,index.GetUid());
            return createEnemies;
        }

        /// <summary>
        /// Each of count iterations picks a random prefab name, loads it and takes its
        /// DropContainerComponent; prefabs without one are skipped, so the result can hold fewer
        /// than count entries. A null prefab array or a count of 0 or less gives an empty list.
        /// </summary>
        private static List<DropContainersForIsland> CreateContainers(TypeDropContainers type, string[] prefabs, int count)
        {
            var result = new List<DropContainersForIsland>();
            
            if (prefabs == null)
            {
                Debug.LogError("[IslandsFabric] Can't CreateContainers(..) prefabs == null");
                return result;
            }

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var indexPrefab = UnityEngine.Random.Range(0, prefabs.Length);

                    var prefab = ResourceLoader.Get<GameObject>(prefabs[indexPrefab]);

                    var containerComponent = prefab != null ? prefab.GetComponent<DropContainerComponent>() : null;

                    if (containerComponent == null)
                    {
                        Debug.LogErrorFormat(
                            "[IslandsFabric] Can't CreateContainers(..) cause can't find in prefab {0} (prefabs[{1}]) script DropContainerComponent",
                            prefab, indexPrefab);
                        continue;
                    }

                    containerComponent.TypeDropContainers = type;

                    var dropContainers = new DropContainersForIsland
                    {
                        Container = containerComponent
                    };

                    result.Add(dropContainers);
                }
            

                if (result.Count == 0)
                {
                    Debug.LogErrorFormat("{0} containers({1}).Count == 0", "[IslandsFabric] Can't CreateContainers(..) ", type);
                
                }
            }

            return result;
        }

        private int CheckMax(int max, int count, int archipelago, IslandTypes island)
        {
            // Treats a fixed count as a range with one value.
            return CheckMax(max, new Range(count, count), archipelago, island);
        }

        /// <summary>
        /// Draws from the range and clamps the result to max; for example, a draw of 5 with max 3
        /// returns 3.
        /// </summary>
        private int CheckMax(int max, Range range, int archipelago, IslandTypes island)
        {
            var result = range.Random();

            int maxRange = range.Max;
            if (max < result)
            {
                result = max;
            }
            
            return result;
        }

        public List<DropContainersForIsland> CreateContainersFromTable(IslandModel model)
            => CreateContainersFromTable(model.Index.GetUid(), model.IslandType);

        /// <summary>
        /// Takes container types from the drop table for this index, in table order, up to the
        /// type's number of container places, and creates one container for each. With 5 table
        /// entries and 3 places, only the first 3 are used.
        /// </summary>
        public List<DropContainersForIsland> CreateContainersFromTable(string islandIndex, IslandTypes islandType)
        {
            List<DropContainersForIsland> result = new List<DropContainersForIsland>();
            int maxContainerPlacesForIsland = _environmentObjects.GetMaxContainerPlacesForIsland(islandType);
            List<TypeDropContainers> dropContainers = _islandDropData.GetDropContainers(islandIndex);
            
            for (int i = 0; i < (dropContainers.Count >= maxContainerPlacesForIsland ? maxContainerPlacesForIsland : dropContainers.Count); i++)
            {
                var drops = CreateContainers(dropContainers[i], GetPrefabNames(dropContainers[i]), 1);
                result.AddRange(drops);
            }
            return result;
        }

        /// <summary>
        /// Maps a container type to its chest prefab names; any other type gets an empty array.
        /// </summary>
        private string[] GetPrefabNames(TypeDropContainers typeDropContainers)
        {
            switch (typeDropContainers)
            {
                case TypeDropContainers.Open :
                {
                    return _dropPrefabs.GetOpenChests();
                }

                case TypeDropContainers.Close :
                {
                    return _dropPrefabs.GetClosedChests();
                }
                
                case TypeDropContainers.Close2:
                {
                    return _dropPrefabs.GetClosed2Chests();
                }
                
                case TypeDropContainers.Main :
                {
                    return _dropPrefabs.GetMainChests();
                }

                default: 
                {
                    return new string[0];
                }
            }
        }

        /// <summary>
        /// Keeps only the direction from the anchor to the island on the generator map: map x,y
        /// become world x,z and the length is set to 400, or about 266.7 for bunkers. For example,
        /// a map offset of (3,4) gives (240,0,320). The anchor is not added back, and equal points
        /// give the origin.
        /// </summary>
        private Vector3 GetPosition(Index island)
        {
            var anchor = _islandsSystem.GetAnchor(island);
            if (_mapIslandGenerator == null)
            {
                _mapIslandGenerator = MonoBehaviour.FindObjectOfType<MapIslandGenerator>();
            }

            var anchorPosition = _mapIslandGenerator.GetAnchor(anchor);
            var islandPosition = _mapIslandGenerator.GetIsland(island);

            var type = _islandsSystem.GetModelIsland(island).Type;
            float maximalDistance = type == IslandTypes.Bunker ? MAX_DISTANCE * 2 / 3 : MAX_DISTANCE;
            var position = islandPosition - anchorPosition;
            position.z = position.y;
            position.y = 0;
            position = position.normalized * maximalDistance;
            
            return position;
        }

        /// <summary>
        /// Reuses a stored model as it is, without generating enemies, trash or position.
        /// </summary>
        public IslandManager CreateFromModel(IslandModel model, Action save)
        {
            var manager = new IslandManager(save);
            _di.Inject(manager);
            manager.CreateIsland(model, GetParent());
            return manager;
        }
        
          
        /// <summary>
        /// Each trash uid is added Probability times, so weights act as counts: weights 2 and 1
        /// give the two uids 2/3 and 1/3 of the picks. Up to maxTrash items each take a distinct
        /// random place from 0 to maxTrash-1; a collision is retried, but the loop stops after
        /// maxTrash*3 attempts, so fewer items can result.
        /// </summary>
        private List<TrashForIsland> CreateTrash(List<IslandsEnvironmentObjects.Trashes> trashes, int maxTrash)
        {
            List<string> trashList = new List<string>();
            foreach (IslandsEnvironmentObjects.Trashes t in trashes)
            {
                for (int i = 0; i < t.Probability; i++)
                {
                    trashList.Add(t.Uid);
                }
            }

            List<TrashForIsland> trash = new List<TrashForIsland>();
            for (int i = 0, j = 0; i < maxTrash && j < maxTrash * 3; j++)
            {
                int indTrash = UnityEngine.Random.Range(0, trashList.Count);
                int randomPlace = UnityEngine.Random.Range(0, maxTrash);

                if (trash.FindIndex(x => x.Place == randomPlace) == -1)
                {
                    var t = new TrashForIsland(trashList[indTrash], randomPlace);
                    trash.Add(t);
                    i++;
                }
            }

            return trash;
        }
        
        /// <summary>
        /// Always uses open-chest entries 0, 1 and 3, so the list must hold at least four names;
        /// the type argument is not used.
        /// </summary>
        public List<DropContainersForIsland> CreateTutorialContainers(IslandTypes type)
        {
            var chestPrefab = _dropPrefabs.GetOpenChests();
            var result = new List<DropContainersForIsland>();
            var indexes = new int[] {0, 1, 3};
            foreach (var index in indexes)
            {
                DropContainersForIsland container = new DropContainersForIsland();
                var prefab = ResourceLoader.Get<GameObject>(chestPrefab[index]);
                container.Container = prefab.GetComponent<DropContainerComponent>();
                result.Add(container);
            }

            return result;
        }
    }
}
