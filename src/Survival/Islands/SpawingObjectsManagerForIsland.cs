/*
 * Spawns and tracks what is placed on an island scene: drop containers, enemies, trash and grass,
 * crabs and pickable resources. It uses an IslandModel for saved state and an EnvironmentModel for
 * anchor points. Create stores the model, builds containers and then enemies, and subscribes to
 * pickup, container-removal, enemy-death and resource signals; Destroy and the level-unload signal
 * drop those subscriptions. Trash and resources are cached per island id, so a second create call
 * for the same id does nothing until the matching destroy call clears it. Container and enemy
 * removals are written back into the model passed to Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Garmerix;
using DefaultNamespace.Survival.Islands;
using DG.Tweening;
using DropContainers01;
using Installers;
using LoadLevelManager.Signals;
using Markers.Models;
using Markers.Signals;
using ModestTree;
using Quests;
using Statistics.Signals;
using Survival.Ai;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Components;
using Survival.Helpers;
using Survival.Islands.Data;
using Survival.Islands.Data.Drop;
using Survival.Islands.Data.Enemies;
using Survival.Models;
using Survival.Signals;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Survival.Islands
{
    public class SpawingObjectsManagerForIsland
    {
        private readonly IslandsFabric _fabric;
        private readonly ItemGenerator _itemGenerator;
        private readonly IDataService _dataService;
        private readonly MarkerInstaller _markerInstaller;
        private readonly EnemySpawingManagerForIsland _enemySpawing;
        private readonly DropContainerManager _dropContainerManager;
        private readonly OnPickupDropContainer _onPickupDropContainer;
        private readonly RemoveDropContainer _removeDropContainer;
        private readonly EnemyDestroy _enemyDestroy;
        private readonly Acme.Analytics.AnalyticsManager _analytics;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly TutorialQuestStart _tutorialQuestStart;
        private readonly StatisticsInc _statisticsInc;
        private readonly TrashPrefabs _trashPrefabs;
        private readonly UnloadLevel _unloadLevel;
        private readonly GetPickable _getPickable;
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly DoPickup _doPickup;
        private readonly DropPrefabs _dropPrefabs;
        private readonly EnemiesOnIslands _enemiesOnIslands;
        private readonly IslandRequired _islandRequired;

        /// <summary>
        /// Model from the last Create call; the handlers below change it in place.
        /// </summary>
        private IslandModel _model;
        private EnvironmentModel _environmentModel;
        private bool _isListen;
        private int _seeObjects;
        /// <summary>
        /// Index in _model.Containers waiting to be removed; OnRemoveContainer records it and
        /// RemoveMarkedContainer consumes it. -1 means nothing is pending.
        /// </summary>
        private int _forRemove = -1;
        /// <summary>
        /// Indices already handed out by GetRandomPlace. The list is cleared before container
        /// placement and again before enemy placement, so the two sets are tracked separately.
        /// </summary>
        private List<int> _usedPlaces = new List<int>();
        /// <summary>
        /// Every container handled for the current island: the ones already in the island scene
        /// plus the ones spawned from the model.
        /// </summary>
        private List<DropContainerComponent> _objects;
        /// <summary>
        /// Spawned resources per island id; CreateResources creates this lazily.
        /// </summary>
        private Dictionary<string, List<PickableComponent>> _resources;
        /// <summary>
        /// Trash and grass objects per island id; a key that is present blocks re-creation.
        /// </summary>
        private Dictionary<string, List<GameObject>> _trashes = new Dictionary<string, List<GameObject>>();
        /// <summary>
        /// Resource markers keyed by the resource GameObject's instance ID, the same ID that
        /// GetResource receives.
        /// </summary>
        private Dictionary<int, Marker> _markerForResources = new Dictionary<int, Marker>();
        private string _lastStartQuest;

        public SpawingObjectsManagerForIsland(IDataService dataService,
            MarkerInstaller markerInstaller, EnemySpawingManagerForIsland enemySpawing,
            DropContainerManager dropContainerManager, OnPickupDropContainer onPickupDropContainer,
            RemoveDropContainer removeDropContainer, EnemyDestroy enemyDestroy, Acme.Analytics.AnalyticsManager analytics,
            AnalyticsRaft analyticsRaft, TutorialQuestStart tutorialQuestStart, StatisticsInc statisticsInc,
            TrashPrefabs trashPrefabs, UnloadLevel unloadLevel, GetPickable getPickable, ListenMarker listenMarker,
            UnlistenMarker unlistenMarker, DoPickup doPickup, IslandsFabric fabric, ItemGenerator itemGenerator, DropPrefabs dropPrefabs,
            EnemiesOnIslands enemiesOnIslands, IslandRequired islandRequired
            )
        {
            _dataService = dataService;
            _markerInstaller = markerInstaller;
            _enemySpawing = enemySpawing;
            _dropContainerManager = dropContainerManager;
            _onPickupDropContainer = onPickupDropContainer;
            _removeDropContainer = removeDropContainer;
            _enemyDestroy = enemyDestroy;
            _analytics = analytics;
            _analyticsRaft = analyticsRaft;
            _tutorialQuestStart = tutorialQuestStart;
            _statisticsInc = statisticsInc;
            _trashPrefabs = trashPrefabs;
            _unloadLevel = unloadLevel;
            _getPickable = getPickable;
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _doPickup = doPickup;
            _fabric = fabric;
            _itemGenerator = itemGenerator;
            _dropPrefabs = dropPrefabs;
            _enemiesOnIslands = enemiesOnIslands;
            _islandRequired = islandRequired;

            // These two subscriptions last for the object's lifetime. A level unload only drops
            // the four signals added in Listen; it does not remove spawned objects.
            _tutorialQuestStart.Listen(OnQuestStart);
            _unloadLevel.Listen(Unlisten);

        }

        /// <summary>
        /// на основании данных из model и данных контейнеров сгенерировать контейнеры для дропа
        /// </summary>
        public void Create(EnvironmentModel places, IslandModel model)
        {
            _model = model;
            // Containers are rebuilt from the fabric's table on every call, before the null check
            // on places, so any earlier list in the model is replaced.
            _model.Containers = _fabric.CreateContainersFromTable(_model);
            if (places == null) return;
			
            if (_model != null)
            {
                _environmentModel = places;

                // On an InvalidCastException the container list is rebuilt and creation is retried
                // once. A second exception of that kind is not caught here.
                try
                {
                    CreateDropContainers();
                }
                catch (InvalidCastException)
                {
                    Debug.LogError("тута что-то не так. костыль от Петра");
                    _model.Containers = _fabric.CreateContainersFromTable(_model);
                    CreateDropContainers();
                }
                // Enemies are created after containers; each step clears _usedPlaces before it
                // chooses places.
                CreateEnemies();
                Listen();
            }
            else Debug.LogError("Что-то пошло не так при создании объектов на острове!");
        }

        private void Listen()
        {
            // The _isListen guard keeps repeated Create calls from subscribing the handlers twice.
            if (_isListen) return;
            _onPickupDropContainer.Listen(OnRemoveContainer);
            _removeDropContainer.Listen(RemoveMarkedContainer);
            _enemyDestroy.Listen(OnEnemyDestroy);
            _getPickable.Listen(GetResource);
            _isListen = true;
        }

        private void Unlisten()
        {
            // Does nothing unless Listen ran, so a second call or an unload before Create has no
            // effect.
            if (!_isListen) return;
            _onPickupDropContainer.Unlisten(OnRemoveContainer);
            _removeDropContainer.Unlisten(RemoveMarkedContainer);
            _enemyDestroy.Unlisten(OnEnemyDestroy);
            _getPickable.Unlisten(GetResource);
            _isListen = false;
        }

        /// <summary>
        /// полностью убрать из сцены все, что мы спавнили
        /// </summary>
        public void Destroy()
        {
            // Signals are dropped first. Then enemies are removed, drop prefabs are disposed, and
            // every tracked container is fully destroyed, including those that came with the
            // island scene.
            Unlisten();
            _enemySpawing.RemoveAllEnemies();
            Dispose();
            if (_objects == null || _objects.IsEmpty()) return;
            foreach (var dropContainer in _objects)
            {
                _dropContainerManager.FullDestroy(dropContainer);
            }
        }

        private void CreateEnemies()
        {
            // One enemy entry with an empty Uid marks the whole list as corrupt. The list is then
            // replaced from EnemiesOnIslands for this island's index.
            var needRegenerateEnemies = false;
            foreach (var enemyIndex in _model.Enemies)
            {
                if (enemyIndex.Uid.IsEmpty())
                {
                    Debug.LogError($"[CreateEnemies] enemies is corrupt in Model {_model.Index.GetUid()}. Regenerate enemies");
                    needRegenerateEnemies = true;
                    break;
                }
            }

            string debugString = String.Empty;
            if (needRegenerateEnemies)
            {
                _model.Enemies.Clear();
                _model.Enemies = _enemiesOnIslands.GetEnemies(_model.Index);
                debugString = $"Regenerate enemies for island {_model.Index.GetUid()}\n";
            }
            
            debugString += "Create " + _model.Enemies.Count + " enemies\n";
            foreach (var enemyIndex in _model.Enemies)
            {
                debugString += enemyIndex.ToString() + " and ";
            }
            Debug.Log(debugString);
            // Clears the places picked for containers, because enemy indices refer to a different
            // array.
            _usedPlaces.Clear();

            // After the tutorial, every enemy gets a distinct random enemy place. The spawned
            // enemy's uid is stored in UniqueUid so OnEnemyDestroy can find the entry later; a
            // failed spawn leaves UniqueUid unchanged.
            if (TutorDone())
            {
                foreach (var enemyIndex in _model.Enemies)
                {
                    var place = GetRandomPlace(_environmentModel.GetMaxEnemyPlaces());
                    var point = _environmentModel.GetPlaceForEnemy(place);
                    var enemy = _enemySpawing.Spawn(enemyIndex, point);
                    if (enemy != null)
                    {
                        enemyIndex.UniqueUid = enemy.GetUid;
                    }
                }
            }
            else
            {
                // During the tutorial only the first enemy is spawned, always at place 0. The
                // others stay in the model but are not spawned.
                if(_model.Enemies.Count == 0)
                    return;
                var point = _environmentModel.GetPlaceForEnemy(0);
                var firstEnemy = _enemySpawing.Spawn(_model.Enemies[0], point);
                if (firstEnemy != null)
                    _model.Enemies[0].UniqueUid = firstEnemy.GetUid;
            }
        }

        private bool TutorDone()
        {
            return EventQuestStarter.TutorialDone;
        }

        /// <summary>
        /// Returns an index from 0 to max minus one that is not yet in _usedPlaces, and records it.
        /// It tries up to 100 random picks, then scans in order, then returns 0 with an error. With
        /// max 3 and {0, 2} used, both the random tries and the scan land on 1. With max 0, Unity's
        /// Random.Range(0, 0) returns 0, so the first call gives 0, which the GetPlaceFor methods
        /// map to the island root; later calls log the error and also return 0.
        /// </summary>
        private int GetRandomPlace(int max)
        {
            for (var i = 0; i < 100; i++)
            {
                var place = Random.Range(0, max);
                if (!_usedPlaces.Contains(place))
                {
                    _usedPlaces.Add(place);
                    return place;
                }
            }

            for (int i = 0; i < max; i++)
            {
                if (!_usedPlaces.Contains(i))
                {
                    _usedPlaces.Add(i);
                    return i;
                }
            }
            
            Debug.LogError("Не найдено свободное место!");
            return 0;
        }

        /// <summary>
        /// Создать мусор на острове
        /// </summary>
        /// <param name="model">на основании модели острова</param>
        /// <param name="places">создать мусор вокруг этой точки</param>
        public void CreateTrash(IslandModel model, EnvironmentModel places)
        {
            if (places == null)
                return;
            List<GameObject> trashContainers;
            // Trash is created once per island id; a repeated call returns early until
            // DestroyTrash removes the entry.
            if (_trashes.TryGetValue(model.id, out trashContainers))
                return;
            trashContainers = new List<GameObject>();
            foreach (var tr in model.Trash)
            {
                // Null entries in the model's trash list are skipped.
                if (tr == null)
                    continue;
                var posiiton = places.GetPlaceForTrash(tr.Place);
                // Each item is instantiated as a child of its place and dropped onto the Island
                // layer. A ray of up to 50 units straight down sets it 0.1 below the hit, with a
                // random yaw from 0 to 358. An item with no ground hit stays at its place.
                var obj = UnityEngine.Object.Instantiate(_trashPrefabs.Get(tr.Uid), posiiton);

                RaycastHit hit;
                if (UnityEngine.Physics.Raycast(obj.transform.position, Vector3.down * 50,
                    out hit, 50,
                    UnityEngine.LayerMask.GetMask("Island")))
                {
                    obj.transform.position = hit.point + Vector3.down * 0.1f;
                    obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x, UnityEngine.Random.RandomRange(0, 359), obj.transform.eulerAngles.z);
                }
                
                trashContainers.Add(obj);
            }

            // Unless grass is disabled, 25 grass objects are scattered around the parent of trash
            // place 0. They are grouped under a new Grass object that sits beside that parent. If
            // there are no trash places, place 0 falls back to the EnvironmentModel transform and
            // its parent is used instead. Grass joins the same list, so DestroyTrash removes it
            // too.
            if (!places.DisableGrass)
            {
                var parentForRand = places.GetPlaceForTrash(0).parent;
                var grassContainer = new GameObject("Grass").transform;
                grassContainer.SetParent(parentForRand.parent, false);
                
                for (var i = 0; i < 25; i++)
                {
                    var positionForGrass = PointOnLayer.RandomInCircle("Island", parentForRand.position, 50, 3, 10, 100);
                    var grass = UnityEngine.Object.Instantiate(_trashPrefabs.GetRandomGrass(), grassContainer);
                    var tran = grass.transform;
                    tran.position = positionForGrass + UnityEngine.Vector3.down * 0.01f;
                    var randomRotate = UnityEngine.Random.Range(0, 359);
                    tran.eulerAngles = new UnityEngine.Vector3(tran.eulerAngles.x, randomRotate, tran.eulerAngles.z);
                    trashContainers.Add(grass);
                }
            }
            _trashes.Add(model.id, trashContainers);
        }

        public void DestroyTrash(string id)
        {
            List<GameObject> trashContainers;
            if (!_trashes.TryGetValue(id, out trashContainers))
                return;
            foreach (var container in trashContainers)
            {
                UnityEngine.Object.Destroy(container);
            }
            _trashes.Remove(id);
            // Prefab disposal runs only when an entry existed for the id.
            _trashPrefabs.DisposeAll();
        }
        

        public void CreateAnimals(Vector3 spawnCentr)
        {
            // Reseeds Unity's global random state from the current time, which also changes later
            // random draws elsewhere. Range(1, 3) with int bounds gives 1 or 2 crabs.
            Random.InitState(DateTime.Now.GetHashCode());
            var amount = Random.Range(1, 3);
            for (var i = 0; i < amount; i++)
            {
                var position = PointOnLayer.RandomInCircle("Island", spawnCentr, 20, 0, 10, 100);
                _enemySpawing.CreateCrab(position);
            }
        }

        public void CreateResources(IslandModel island, EnvironmentModel places)
        {
            if (places == null)
                return;
            
            if (_resources == null)
                _resources = new Dictionary<string, List<PickableComponent>>();

            List<PickableComponent> resourcesList;
            // Resources are created once per island id; a stored entry, even an empty one, blocks
            // re-creation.
            if (_resources.TryGetValue(island.id, out resourcesList))
                return;

            resourcesList = new List<PickableComponent>();
            var resources = _dropPrefabs.GetResources();
            var maxPlaces = places.GetMaxResourcesPlaces();
            // Int Random.Range excludes the max, so with 4 places resAmount is 0 to 3. With no
            // places at all the method returns before storing an entry, so a later call tries
            // again.
            var resAmount = Random.Range(0, maxPlaces);
            if (maxPlaces == 0)
                return;
            if (maxPlaces < resAmount)
            {
                Debug.LogErrorFormat("[SpawingObjectsManagerForIsland] Max resource places = {2} in island = {0}, but in archipelago {1}",
                    island.IslandType.ToString(), island.Index.Archipelago, maxPlaces);
                resAmount = maxPlaces;
            }
            
            Debug.LogFormat("[SpawingObjectsManagerForIsland] dropped {0} resources in island {1}", resAmount, island.Index.GetUid());
            var usedTransforms = new List<Transform>();
            for (var i = 0; i < resAmount; i++)
            {
                Transform place;
                if (resAmount == maxPlaces)
                {
                    place = places.GetPlaceForResources(i);
                }
                else
                {
                    // Picks random place indices until it finds a transform not used yet, so every
                    // resource gets a distinct place.
                    do
                    {
                        var rand = UnityEngine.Random.Range(0, maxPlaces);
                        place = places.GetPlaceForResources(rand);
                    } while (usedTransforms.Find(p => p == place) != null);
                
                    usedTransforms.Add(place);
                }
                
                

                // A place is skipped if anything on the ResOnIsland layer lies within 50 units
                // below it, or if no Island ground is hit. Skipped places still count toward
                // resAmount, so fewer resources than logged may appear.
                if (!Physics.Raycast(place.position, Vector3.down, out var hit2, 50, LayerMask.GetMask("ResOnIsland")))
                {
                    if (Physics.Raycast(place.position, Vector3.down, out var hit, 50, LayerMask.GetMask("Island")))
                    {
                        PickableComponent picked = GetRandomResourceByWeight(resources);
                        // Instantiated under the place transform, then moved to the ground hit
                        // point and given a marker.
                        var forgeRes = UnityEngine.Object.Instantiate(picked, place, false);
                        forgeRes.transform.position = hit.point;
                        forgeRes.name += "OnIsland";
                        resourcesList.Add(forgeRes);
                        CreateResourceMarker(forgeRes, false);
                    }
                }
            }

            _resources.Add(island.id, resourcesList);
        }

        private PickableComponent GetRandomResourceByWeight(PickableComponent[] items)
        {
            // Roulette selection over ChanceToSpawn. With weights 1 and 3 the sum is 4; a draw of
            // 2.5 misses the band from 0 to 1 and falls in the band from 1 to 4, so the second
            // item is returned. The float Range can return the sum itself, which matches no band
            // and yields items[0].
            float sum = 0;
            foreach (var pickable in items)
            {
                sum += _itemGenerator.GetPickableRandom(pickable.Uid).ChanceToSpawn;
            }

            var rand = UnityEngine.Random.Range(0, sum);
            float accumulated = 0;
            foreach (var pickable in items)
            {
                if (rand >= accumulated && rand < accumulated + _itemGenerator.GetPickableRandom(pickable.Uid).ChanceToSpawn)
                {
                    return pickable;
                }

                accumulated += _itemGenerator.GetPickableRandom(pickable.Uid).ChanceToSpawn;
            }

            return items[0];
        }

        private void CreateResourceMarker(PickableComponent obj, bool withArrow)
        {
            // The marker's action fires DoPickup for this resource. The marker is stored under the
            // GameObject's instance ID so pickup and island teardown can unregister it;
            // Dictionary.Add throws if that ID is already present.
            var marker = new Marker(obj.GetInstanceID().ToString(), "icon_box", obj.transform.position + Vector3.up*0.5f, 7, Color.white, Color.white, false,
                true, false,new Action(() => { _doPickup.Fire(obj); }));
            marker.WithArrow = withArrow;
            marker.ArrowSize = 1f;
            _listenMarker.Fire(marker);
            _markerForResources.Add(obj.gameObject.GetInstanceID(), marker);
        }

        public void DestroyResourcesOnIsland(string islandId)
        {
            if (_resources == null)
                return;
            List<PickableComponent> pickables;
            if (!_resources.TryGetValue(islandId, out pickables))
                return;
            
            // Unregisters the marker of each remaining resource and destroys the resource. Entries
            // Unity has already destroyed compare equal to null and are skipped, and then the
            // island's entry is removed.
            foreach (var pickable in pickables)
            {
                if (pickable != null)
                {
                    if(_markerForResources.ContainsKey(pickable.gameObject.GetInstanceID()))
                        _unlistenMarker.Fire(_markerForResources[pickable.gameObject.GetInstanceID()]);
                    UnityEngine.Object.Destroy(pickable.gameObject);
                }
            }
            
            _resources.Remove(islandId);
        }

        public void Dispose()
        {
            _dropPrefabs.DisposeAll();
        }

        private void GetResource(int uid)
        {
            if (_resources == null)
                return;

            // uid is a GameObject instance ID. Every island's list is searched, and the first
            // match has its marker unregistered, is destroyed, is counted in statistics and is
            // removed from its list.
            var resList = _resources.Values;
            foreach (var resource in resList)
            {
                var item = resource.Find(x => x.gameObject != null && x.gameObject.GetInstanceID() == uid);
                if (item != null)
                {
                    if(_markerForResources.ContainsKey(item.gameObject.GetInstanceID()))
                        _unlistenMarker.Fire(_markerForResources[item.gameObject.GetInstanceID()]);
                    UnityEngine.Object.Destroy(item.gameObject);
                    _statisticsInc.Fire("island.collect.resource");
                    resource.Remove(item);
                    break;
                }
            }
        }
        
        #region containers

        private void CreateDropContainers()
        {
            // Order matters: the island's own containers are registered first, then the model's
            // containers are spawned. That way _objects holds both kinds and GetSeeObjects can
            // subtract the model count.
            _seeObjects = 0;
            LogsLoad();
            _usedPlaces.Clear();
            _objects = new List<DropContainerComponent>();
            FindAndAddDropContainersFromIsland();
            if (_model == null)
            {
                Debug.LogError("[SpawingObjectsManagerForIsland] Null model");
                _dataService.Delete(IslandsGenerator.SaveKey);
                return;
            }

            if (_model.Containers == null)
            {
                 Debug.LogError("[SpawingObjectsManagerForIsland] Null containers! Create new.");
                 _model.Containers = _fabric.CreateContainersFromTable(_model);
            }

            foreach (var container in _model.Containers)
            {
                if (container.Container == null)
                {
                     Debug.LogError("[SpawingObjectsManagerForIsland] One of containers is null! ");
                     continue;
                }
                
                try
                {
                    if (container.Container != null)
                    {
                        var obj = UnityEngine.Object.Instantiate(container.Container, _environmentModel.transform, false);

                        int rand;
                        // A container without a place gets a random free drop place. The place is
                        // written back to the model entry, so the entry keeps it while it exists.
                        if (container.Place == -1)
                        {
                            rand = GetRandomPlace(_environmentModel.GetMaxDropPlaces());
                            container.Place = rand;
                        }
                        else
                            rand = container.Place;

                        var place = _environmentModel.GetPlaceForDropContainer(rand);
                        // Snaps to the Island layer at the place's x and z, and keeps the raw
                        // place position when PointOnLayer finds nothing.
                        obj.transform.position = PointOnLayer.Get(place.position.x, place.position.z, 100, "Island") ?? place.position;
                        obj.transform.eulerAngles = place.eulerAngles;

                        // The prize and its probability come from this island's requirements, the
                        // same way as for the island's own containers.
                        var prize = _islandRequired.GetRequirements(_model.Index).Prize;
                        var probability =_islandRequired.GetRequirements(_model.Index).ProbalityPrize;
                        _dropContainerManager.CreateContainer(obj, prize, probability);
                        _objects.Add(obj);
                    }
                }
                catch (InvalidCastException e)
                {
                    // A cast failure skips only this container; the loop goes on.
                    Debug.LogError("Ошибка при создании контейнеров! " + e.Message);
                }
            }

            // During the tutorial the statistic fires once for each container short of three: with
            // 1 container it fires twice, with 3 or more not at all.
            if (!TutorDone())
            {
                Debug.Log("Containers=" + _model.Containers.Count);
                for (var i = 0; i < 3 - _model.Containers.Count; i++)
                {
                    _statisticsInc.Fire("island.dropcontainers.get");
                }
            }

            // Markers are created only when at least one container is tracked.
            if (!_objects.IsEmpty())
            {
                _markerInstaller.CreateMarkers(_objects, false);
                this.Save();
            }
        }

        private void FindAndAddDropContainersFromIsland()
        {
            // Containers already placed in the island scene are not instantiated; they are only
            // set up with the island's prize data and added to _objects. Null entries are skipped.
            var containers = _environmentModel.GetMyDropContainers();
            if (containers == null)
                return;
            
            foreach (DropContainerComponent drop in containers)
            {
                if (drop == null)
                    continue;
                _objects.Add(drop);
                string prize = _islandRequired.GetRequirements(_model.Index).Prize;
                int probability = _islandRequired.GetRequirements(_model.Index).ProbalityPrize;
                _dropContainerManager.CreateContainer(drop, prize, probability);
            }
        }

        private void OnQuestStart(string quest)
        {
            // Remembers the last quest. The box-finding tutorial quest creates markers again for
            // all tracked containers, this time with the second flag set to true.
            _lastStartQuest = quest;
            if (quest == "Tutorial37_FindBoxes")
            {
                _markerInstaller.CreateMarkers(_objects, true);
            }
        }

        public int GetGeneratedCountContainers() => _objects == null ? 0 : _objects.Count;
        /// <summary>
        /// Counts tracked containers that did not come from the model, such as ones built into the
        /// island. Right after creation, with 2 scene containers and 3 model containers, it returns
        /// 5 - 3 = 2.
        /// </summary>
        public int GetSeeObjects() => _objects == null ? 0 : _objects.Count - _model.Containers.Count;

        private void OnRemoveContainer(DropContainerComponent drop)
        {
            // Unity's bool conversion also treats destroyed objects as false.
            if (!drop)
            {
                Debug.LogError($"[SpawingObjectsManagerForIsland] can't remove containet couse drop == null");
                return;
            }
            // The marker index is used as a position in _model.Containers, and out-of-range values
            // are ignored. The actual removal waits for the RemoveDropContainer signal.
            int index = _markerInstaller.GetMarkerIndex(drop);
            if(index < 0 || index >= _model.Containers.Count)
                return;
            _forRemove = index;
        }

        private void RemoveMarkedContainer()
        {
            // Runs only when a valid index is pending. It logs the collection with the island type
            // and container uid, removes the entry, and resets _forRemove so a repeated signal
            // does nothing.
            if (_model == null || _model.Containers == null || _forRemove >= _model.Containers.Count || _forRemove == -1)
                return;
            _analytics.Event("travel.collect", new Dictionary<string, object> {{"location", _model.GetDescription()}, { "item", _model.Containers[_forRemove].Container.Uid }});
            _model.Containers.RemoveAt(_forRemove);
            this.Save();
            _forRemove = -1;
        }
        #endregion

        #region saves

        private void OnEnemyDestroy(IEnemyManager enemyManager)
        {
            if (_model.Enemies == null || _model.Enemies.IsEmpty())
                return;
            // Matches on the UniqueUid assigned when the enemy was spawned; a death that matches
            // no entry leaves the model unchanged.
            var index = _model.Enemies.FindIndex(x => x.UniqueUid == enemyManager.GetUid);
            if (index == -1)
                return;
            _model.Enemies.RemoveAt(index);
            this.Save();
        }

        private void Save()
        {
        }
        #endregion
        /// <summary>
        /// Returns the model given to Create, not a copy, so changes made by this class are visible
        /// to callers; it is null before Create.
        /// </summary>
        public IslandModel GetModel()
        {
            return _model;
        }

        private void LogsLoad()
        {
        }
    }
}
