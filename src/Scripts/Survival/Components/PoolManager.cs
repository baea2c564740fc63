/*
 * Spawns item prefabs as children of this object through Zenject and keeps track of them: mining
 * spawns go into per-uid lists and other spawns into a props list. Get enforces a spawn cap,
 * persisted through the data service under SAVE_COUNT. When the cap blocks a spawn, Get raises a
 * hint counter, up to three times in all. Listen registers the callback run on each new object and
 * subscribes to the renew signal; renew destroys every tracked object and resets the persisted
 * count to zero. Unlisten undoes both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Components
{
    public class PoolManager : MonoBehaviour
    {
        private const string SAVE_COUNT = "save.count.floating";
        private const string SHOW_COUNT = "save.count.floating.hint";
        /// <summary>
        /// Mining spawns keyed by uid. Find creates an empty list the first time a uid is used.
        /// </summary>
        private readonly Dictionary<string, List<GameObject>> _dictionary = new Dictionary<string, List<GameObject>>();
        /// <summary>
        /// Spawns made with forMining false. They don't count toward the cap.
        /// </summary>
        private readonly List<GameObject> _props = new List<GameObject>();

        [Inject]
        private PickableSpawner.Settings _settiings;

        [Inject]
        private IPrefabProvider _provider;
        
        [Inject]
        private DiContainer _diContainer;
        
        [Inject]
        private RenewSpawnFloatingItems _renew;

        [Inject]
        private IDataService _dataService;
        
        [Inject]
        private EventMessage _eventMessage;

        public PickableSpawner Spawner { get; set; }
        
        
        
        private Action<GameObject> _onInstantiate;
        private int _hintShowCount;
        private bool _isShow;
        private int _countSpawn;


        private void Start()
        {
            transform.SetAsLastSibling();
            transform.hierarchyCapacity = 100;
            // The hint count is read once here; Get then increments it and persists it.
            _hintShowCount = _dataService.GetInt(SHOW_COUNT, 0);
        }

        public void Listen(Action<GameObject> onInstantiate)
        {
            _onInstantiate = onInstantiate;
            _renew.Listen(Renew);
        }

        public void Unlisten()
        {
            _onInstantiate = null;
            _renew.Unlisten(Renew);
        }

        private void Renew()
        {
            RemoveAllProps();
            _countSpawn = 0;
            _dataService.SetInt(SAVE_COUNT, _countSpawn);
            _dataService.Save();
        }

        public GameObject Get(string uid, bool forMining)
        {
            var list = Find(uid);

            // If the uid's list holds an inactive object, that object is removed and destroyed and
            // the call returns null without spawning. Only a later call that finds no inactive
            // entry creates a new one.
            var go = list.FirstOrDefault(x => !x.activeSelf);

            if (go != null)
            {
                list.Remove(go);
                Destroy(go);
                return null;
            }
            
            RemoveInactiveProps();

            // The persisted count is loaded when the in-memory count is zero, for example after a
            // scene load. After a renew both are zero, so this reload also yields zero.
            if (_countSpawn == 0 && _dataService.Has(SAVE_COUNT))
            {
                _countSpawn = _dataService.GetInt(SAVE_COUNT);
            }

            // Example: with MaxSpawnObjects 10 and a count of 10, nothing spawns and null is
            // returned. _isShow stops the hint count from rising more than once per run of blocked
            // calls; a successful spawn clears it.
            if (_countSpawn >= _settiings.MaxSpawnObjects)
            {
                if (_hintShowCount < 3 && !_isShow)
                {
                    _isShow = true;
                    _dataService.SetInt(SHOW_COUNT, ++_hintShowCount);
                }

                return null;
            }

            // Only mining spawns count toward the cap. The count is saved before the object is
            // instantiated.
            if(forMining)
            {
                _countSpawn++;
                _dataService.SetInt(SAVE_COUNT, _countSpawn);
                _dataService.Save();
            }
            
            go = _diContainer.InstantiatePrefab(_provider.Get(uid));

            go.transform.SetParent(transform, false);

            if (forMining)
            {
                list.Add(go);
                go.name += "ActiveSpawn";
            }
            else
            {
                _props.Add(go);
            }

            if (_onInstantiate != null)
                _onInstantiate(go);

            _isShow = false;

            return go;
        }

        private void RemoveInactiveProps()
        {
            // Destroys every inactive prop and then drops them from the list. Destroyed objects
            // still read as inactive until the frame ends, so the RemoveAll predicate matches the
            // same set.
            var list = _props.FindAll(x => !x.activeSelf);

            for (int i = 0; i < list.Count; i++)
            {
                Destroy(list[i]);
            }

            _props.RemoveAll(x => !x.activeSelf);
        }

        private void RemoveAllProps()
        {
            var collectionUids = _dictionary.Values;
            foreach (var uid in collectionUids)
            {
                foreach (var prefab in uid)
                {
                    Destroy(prefab);
                }
            }

            _dictionary.Clear();

            foreach (var go in _props)
            {
                Destroy(go);
            }

            _props.Clear();
        }

        private List<GameObject> Find(string uid)
        {
            if (!_dictionary.ContainsKey(uid))
                _dictionary[uid] = new List<GameObject>();
            return _dictionary[uid];
        }
    }
}
