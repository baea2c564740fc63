/*
 * Owns the persisted PlayerJson record and the containers stored inside it. The constructor
 * resolves a static save key, loads the saved player and sets a static instance that other classes
 * use directly. When a loaded save has no recipes, it is given the starting recipe set. Saving
 * first lets the container factory write into the record and then persists it, unless sandbox mode
 * is on. Create starts a fresh record that has only the starting recipes.
 */
using Containers.Controllers;
using System.Linq;
using Things.Models;
using Acme.Cloud.DataService.Interfaces;
using Save;
using Save.Models;
using Survival.Models;
using System;
using UI;
using UnityEngine;

namespace Survival.Controllers
{
    public class PlayerManager
    {
        /// <summary>
        /// Assigned at the end of every construction, so the most recently built manager is the one
        /// reachable statically.
        /// </summary>
        public static PlayerManager instence;
        private readonly IDataService _dataService;
        private readonly ContainersFactory _container;
        private readonly Items _items;
        public PlayerJson _player;

        private string _isGameUpdate;
        /// <summary>
        /// Static, so it is set by whichever instance was constructed last and shared by all
        /// instances.
        /// </summary>
        public static string SAVE_KEY;
        public string OldVersion;

        public PlayerManager(IDataService dataService, Items items, ContainersFactory container)
        {
            _dataService = dataService;
            _container = container;
            _items = items;
            SAVE_KEY = SettingsPrefs.GetKey("Player");
            Initialize();
            instence = this;
        }

        public string IsGameUpdate
        {
            get => _isGameUpdate;
            set => _isGameUpdate = value;
        }

        /// <summary>
        /// '&amp;&amp;' binds tighter than '||'. This is true when no save exists, or when the
        /// saved player is dead and the respawn type is NewGame.
        /// </summary>
        public bool IsNewPlayer => _player == null || _player.IsDie && _player.RespawnType == RespawnType.NewGame;

        /// <summary>
        /// Containers are rebuilt from the loaded record. Starting recipes are assigned in memory
        /// only and are not written back until a later save.
        /// </summary>
        private void Initialize()
        {
            _player = _dataService.GetObject<PlayerJson>(SAVE_KEY);
            if (_player != null)
            {
                _container.Load(_player);
                if (_player.RecipeUids == null || _player.RecipeUids.Count == 0)
                {
                    SetStartRecipes();
                }
            }
        }

        /// <summary>
        /// Replaces the record without reloading containers, unlike Initialize.
        /// </summary>
        public void Load()
        {
            _player = LoadData();
        }

        public PlayerJson LoadData()
        {
            return _dataService.GetObject<PlayerJson>(SAVE_KEY);
        }

        /// <summary>
        /// The container state must be written into _player before SaveData persists it. Reversing
        /// these calls would store stale containers.
        /// </summary>
        public void Save()
        {
            _container.Save(_player);
            SaveData();
        }

        /// <summary>
        /// A passed record replaces the current one even in sandbox mode, where nothing is written
        /// to storage.
        /// </summary>
        public void SaveData(PlayerJson playerJson = null)
        {
            if (playerJson != null)
            {
                _player = playerJson;
            }

            if (SaveGameManager.SandboxEnabled)
            {
                return;
            }
            _dataService.SetObject(SAVE_KEY, _player);
        }

        /// <summary>
        /// Clears both the record's container data and the live containers in the factory, so the
        /// two stay consistent until the next save.
        /// </summary>
        public void RemoveAllContainers()
        {
            _player.Containers = new System.Collections.Generic.List<Containers.Models.StorageJson>();
            _player.Entries = null;
            _container.RemoveAllContainers();
        }

        public PlayerJson GetPlayerJson()
        {
            return _player;
        }

        public PlayerJson Create()
        {
            _player = new PlayerJson();
            SetStartRecipes();
            return _player;
        }

        /// <summary>
        /// Picks recipes with zero time whose level is at most one above the player's. For example,
        /// at player level 2, recipes up to level 3 qualify.
        /// </summary>
        private void SetStartRecipes()
        {
            ClearRecipes();
            string[] recipes = _items.Recipes
                .Where(r => r.Time == 0 && !(_player.Level + 1 < r.Level))
                .Select(r => r.Uid)
                .ToArray();
            AddRecipes(recipes);
        }
        
        private void ClearRecipes()
        {
            _player.RecipeUids = new System.Collections.Generic.List<string>();
            _player.RecipeTimers = new System.Collections.Generic.List<long>();
        }

        /// <summary>
        /// RecipeUids and RecipeTimers are parallel lists. Each uid gets the current tick count at
        /// the same index, so both lists must change together.
        /// </summary>
        private void AddRecipes(params string[] uids)
        {
            foreach (var uid in uids)
            {
                _player.RecipeUids.Add(uid);
                _player.RecipeTimers.Add(DateTime.Now.Ticks);
            }
        }
    }

}
