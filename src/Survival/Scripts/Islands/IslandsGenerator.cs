/*
 * Holds the island managers for the current map area and stores their models under one key through
 * the data service. Islands appear in three ways: Load rebuilds saved models for returning
 * players, CreateIslandsForAnchor replaces the whole set with the islands the islands system lists
 * for an anchor, and RegenerateIsland or StartIsland replace or add one. Each manager is built by
 * the fabric with Save passed in, and the full list is written again after structural changes and
 * on pause. Other code finds managers by their model's Index to click them, refresh markers or
 * show views.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using ModestTree;
using Survival.Activities;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.Islands.Data;
using Save;
using UnityEngine;
using Zenject;

namespace Survival.Islands
{
    public class IslandsGenerator : IInitializable
    {
        /// <summary>
        /// Static and assigned only in the constructor, so it has no value until an instance
        /// exists.
        /// </summary>
        public static string SaveKey;
        private readonly IslandsFabric _fabric;
        private readonly IDataService _dataService;
        private readonly Pause _pause;
        private readonly PlayerManager _player;
        private readonly IslandsSystem _islandsSystem;
        
        private List<IslandManager> _islandManagers = new List<IslandManager>();
        private bool _stopCreateTutorialIslands;

        /// <summary>
        /// Wraps the list so the whole island set is stored as one object under SaveKey.
        /// </summary>
        [System.Serializable]
        public class IslandModels
        {
            public List<IslandModel> Models = new List<IslandModel>();
        }
        
        public IslandsGenerator(IslandsFabric fabric, IDataService dataService, Pause pause, PlayerManager player, IslandsSystem islandsSystem)
        {
            _fabric = fabric;
            _dataService = dataService;
            _pause = pause;
            _player = player;
            _islandsSystem = islandsSystem;
            // Pausing writes the current islands, so progress is kept if the app stops while
            // paused.
            _pause.Listen(OnPause);
            SaveKey = Models.SettingsPrefs.GetKey(nameof(IslandsGenerator));
        }
        
        public List<IslandManager> IslandManagers => _islandManagers;

        public IslandManager GetTutorialIsland()
        {
            return _islandManagers.FirstOrDefault(x => x.GetModel().Index == Index.GetTutorial());
        }

        public void Initialize()
        {
            if (SaveGameManager.SandboxEnabled)
                return;
            
            // Runs before Load, so it only sees managers that were already in the list.
            if (!_islandManagers.IsEmpty())
                CheckSwimToIsland();
            
            if(!_player.IsNewPlayer)
                Load();
        }

        public void DestroyAllIslands()
        {
            foreach (var islandManager in _islandManagers) 
                islandManager.DestroyIsland();
            _islandManagers.Clear();
            // Frees assets left by the destroyed islands, then Save stores an empty list.
            Resources.UnloadUnusedAssets();
            Save();
        }

        /// <summary>
        /// When islands are hidden nothing changes; otherwise the store is written twice, first
        /// empty from DestroyAllIslands, then with the new set.
        /// </summary>
        public void CreateIslandsForAnchor(int anchor)
        {
            if (!PlayerPositionManager.IsIslandVisible) 
                return;

            DestroyAllIslands();
            var islands = _islandsSystem.GetIslandsFromAnchor(anchor);
            foreach (var index in islands)
            {
                CreateIsland(index.Uid);
            }
            Save();
        }

        private void CreateIsland(Index island)
        {
            _islandManagers.Add(_fabric.CreateIsland(island, Save));
        }

        public void RegenerateIsland(Index island)
        {
            // A missing index only logs an error; otherwise the new manager is appended, so this
            // island moves to the end of the list and the saved order.
            var manager = _islandManagers.Find(m => m.GetModel().Index == island);
            if (manager == null)
            {
                Debug.LogErrorFormat("[{0}] can't find manager for island {1}", GetType(), island);
                return;
            }
            
            manager.DestroyIsland();
            _islandManagers.Remove(manager);
            Resources.UnloadUnusedAssets();
            CreateIsland(island);
            Save();
        }
        
        /// <summary>
        /// Returns false only when nothing was saved; otherwise true if the list ends non-empty,
        /// which also counts managers added earlier. A null model throws and leaves models loaded
        /// before it in the list.
        /// </summary>
        public bool Load()
        {
            if (!_dataService.Has(SaveKey)) 
                return false;
            
            var models = _dataService.GetObject<IslandModels>(SaveKey);

            var log = "Load Islands Numbers!!! [archipelagoNumber.islandNumber.timerId]\n";
            
            foreach (var model in models.Models)
            {
                if (model == null)
                    throw new System.Exception("[IslandGenerator] in Load() null model");
                
                // Index is initialized before its Uid is read for logging.
                model.Index.Initialize();
                var index = model.Index;
                
                var containers = model.Containers;
                // A null list, or any null entry, rebuilds all containers from the table; an empty
                // list is kept. With three containers and one null, all three are replaced.
                var mustCreateContainers = containers == null;
                if (containers == null)
                {
                    Debug.LogErrorFormat("[IslandGenerator] Null Containers in model {0}\nisland type = {1}", index.GetUid(), model.IslandType.ToString());
                }
                else if (containers.Count != 0)
                {
                    var nullContainers = containers.FindAll(x => x.Container == null).Count;
                    if (nullContainers > 0)
                    {
                        mustCreateContainers = true;
                        Debug.LogErrorFormat("[IslandGenerator] Null Containers Count = {0} in model {1}\nisland type = {2}", nullContainers, index.GetUid(), model.IslandType.ToString());
                    }
                }

                if (mustCreateContainers)
                {
                    model.Containers?.Clear();
                    model.Containers = _fabric.CreateContainersFromTable(model);
                    Debug.LogErrorFormat("[IslandGenerator] Create new containers on island {0}\nisland type = {2}\nnew containers count = {1}", index.GetUid(), model.Containers.Count, model.IslandType);
                }
                    
                _islandManagers.Add(_fabric.CreateFromModel(model, Save));
                log += " " + index.GetUid();
            }
            Debug.Log(log);

            return !_islandManagers.IsEmpty();
        }
        
        public void Save()
        {
            var models = new IslandModels();
            
            var log = "Save Islands Numbers !!!\n";
            
            // Models are stored in list order and overwrite the previous value before the store is
            // flushed.
            foreach (var island in _islandManagers)
            {
                log += " " + island.GetModel().Index.GetUid();
                models.Models.Add(island.GetModel());
            }
            Debug.Log(log + "\n[archipelagoNumber.islandNumber.timerId]");
            
            _dataService.SetObject(SaveKey, models);
            _dataService.Save();
        }

        private void OnPause(bool isPause)
        {
            if (isPause)
                Save();
        }

        private void CheckSwimToIsland()
        {
            // Only the first island still marked as moving is resumed, with 0 passed; later ones
            // are skipped.
            foreach (var islandManager in _islandManagers)
            {
                if (!islandManager.GetModel().InMoving)
                    continue;
                
                islandManager.MovingToIsland(0);
                break;
            }
        }

        public void StartIsland(Index index)
        {
            var manager = _islandManagers.Find(x => x.GetModel().Index == index);
            // An unknown index creates and adds the island without clicking it and without saving.
            if (manager == null)
            {
                Debug.LogError("Island not found " + index);
                manager = _fabric.CreateIsland(index, Save);
                _islandManagers.Add(manager);
                return;
            }
            
            manager.OnIslandClick();
        }
        
        public void StartIsland(Vector3 position)
        {
            // Unity's Vector3 equality allows tiny differences, but the position still has to
            // match the island's transform almost exactly.
            var manager = _islandManagers.Find(x => x.Island.transform.position == position);
            if (manager == null)
                return;
            
            manager.OnIslandClick();
        }

        public void UpdateMarkers()
        {
            foreach (var manager in _islandManagers)
            {
                manager.UpdateMarker();
            }
        }

        public void UpdateMarker(Index index)
        {
            var island = _islandManagers.Find(i => i.GetModel().Index == index);
            // An unknown index is ignored silently.
            if (island == null)
                return;
            
            island.UpdateMarker();
        }
    }
}
