/*
 * Spawns, tracks and removes enemies. Create instantiates the prefab for an enemy uid under a
 * shared "Enemies" root, looks up its stat model, builds the matching AI manager and attaches a
 * drop container. It then registers the manager under the instance ID of the prefab's first child.
 * Destroy and DestroyAllEnemies tear enemies down through the same registry, firing either a kill
 * statistic or an enemy-destroyed signal and unloading the prefab resource. Initialize must run
 * before Create so spawned enemies get the shared parent, and the lookup methods expect that child
 * "body" object rather than the prefab root.
 */
using System;
using System.Collections.Generic;
using Acme.Utils;
using DamageSystem.HelthBar;
using DropContainers01;
using Statistics.Signals;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Islands.Data.Enemies;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Enemy
{
    public class EnemyFabric : IInitializable
    {
        private readonly EnemyPrefab _enemyPrefab;
        private readonly Managers _managers;
        private readonly EnemyModels _enemy;
        private readonly DiContainer _di;
        private readonly HealthBarManager _barManager;
        private readonly StatisticsInc _statisticsInc;
        private readonly DropContainerManager _containerManager;
        private readonly EnemyDestroy _enemyDestroy;
        private readonly GameTimer _gameTimer;

        private Transform _parent;
        /// <summary>
        /// Registry of live managers keyed by GetInstanceID of each enemy's body (child 0 of the
        /// spawned prefab), not of the prefab root; Create adds entries, Destroy removes one and
        /// DestroyAllEnemies clears it.
        /// </summary>
        private Dictionary<int, IEnemyManager> _enemies;

        private bool _isQuest32;

        public EnemyFabric(EnemyPrefab modelEnemy, EnemyModels enemy, HealthBarManager barManager, DiContainer di,
            StatisticsInc statisticsInc, DropContainerManager containerManager, EnemyDestroy enemyDestroy,
            GameTimer gameTimer, Managers managers)
        {
            _enemyPrefab = modelEnemy;
            _managers = managers;
            _enemy = enemy;
            _di = di;
            _barManager = barManager;
            _statisticsInc = statisticsInc;
            _containerManager = containerManager;
            _enemyDestroy = enemyDestroy;
            _gameTimer = gameTimer;
            _enemies = new Dictionary<int, IEnemyManager>();
        }

        public void Initialize()
        {
            CreateParent();
        }

        private void CreateParent()
        {
            // Single scene root for all spawned enemies; Destroy later deletes the body's parent,
            // which is the prefab root placed directly under this object.
            _parent = new GameObject("Enemies").transform;
        }

        public IEnemyManager Create(EnemyIndex index, Vector3 point, Vector3 angle)
        {
            // An empty or null Uid cannot be mapped to a prefab or a manager type, so the call
            // logs and returns null; callers must handle a null manager.
            if (string.IsNullOrEmpty(index.Uid))
            {
                Debug.LogError("[EnemyFabric] try to create enemy with corrupt Index = '" + index.ToString() + "'");
                return null;
            }
            
            // The prefab is instantiated through the DI container so its components get injected;
            // tag and layer are set on the root object only.
            var obj = _di.InstantiatePrefab(_enemyPrefab.GetPrefab(index.Uid));
            obj.SetActive(true);
            obj.transform.SetParent(_parent);
            obj.tag = "Enemy";
            obj.layer = LayerMask.NameToLayer("Enemy");

            var model = _enemy.Get(index);
            // This is the string overload, which resolves the uid to a TypeManager through the
            // Managers config and builds a fresh, injected manager for it.
            var manager = GetManager(index.Uid);

            // Scale is applied to the prefab root, while position and rotation go to the first
            // child, so the body is placed independently of the root.
            obj.transform.localScale = Vector3.one * model.Scale;

            var body = obj.transform.GetChild(0).gameObject;
            body.transform.position = point;
            body.transform.eulerAngles = angle;

            // The drop container lives on the body; when it raises OnDestroy the enemy is removed
            // through Destroy with the default player = true, which counts as a player kill. It
            // stays disabled until something else enables it.
            var container = body.AddComponent<DropContainerComponent>();
            container.TypeDropContainers = TypeDropContainers.Enemy;
            container.Uid = model.ContainerId;
            _di.Inject(container);
            _containerManager.CreateContainer(body);
            container.OnDestroy += () => Destroy(body);
            container.enabled = false;

            manager.Initialiaze(body, model);
            _enemies.Add(body.GetInstanceID(), manager);
            manager.StartEnemy();
            // Enemies spawned while the game timer is paused start paused, except those with the
            // Shark uid, which keep running.
            if (_gameTimer.IsPause && index.Uid != "Shark")
            {
                manager.Pause();
            }

            return manager;
        }


        /// <summary>
        /// Destroy for player
        /// </summary>
        public void Destroy(GameObject obj, bool player = true)
        {
            // obj must be the body registered by Create; null, already destroyed or unregistered
            // objects make the call return without doing anything, so repeated calls have no
            // further effect.
            if (!obj)
            {
                return;
            }

            var parent = obj.transform.parent.gameObject;
            if (!parent)
            {
                return;
            }

            var id = obj.GetInstanceID();
            if (!_enemies.ContainsKey(id))
            {
                return;
            }

            try
            {
                var enemy = _enemies[id];
                // player selects the bookkeeping: true increments the player.enemyKills statistic,
                // false fires the EnemyDestroy signal with the manager instead.
                if (player)
                {
                    _statisticsInc.Fire("player.enemyKills");
                }
                else
                {
                    _enemyDestroy.Fire(enemy);
                }
                _barManager.Remove(obj);
                // Destroys the whole prefab root, then unloads the prefab resource for the enemy's
                // Uid through EnemyPrefab.
                UnityEngine.Object.Destroy(parent.gameObject);             
                _enemyPrefab.DisposeUid(enemy.GetModel.Index.Uid);
                if (_enemies.ContainsKey(id))
                {
                    enemy.Destroy();
                    _enemies.Remove(id);
                }
            }
            catch (KeyNotFoundException e)
            {
                // A missing key is only logged, not rethrown.
                Debug.LogError("[EnemyFabric] Destroy| Not key " + e.Message);
            }
        }

        public void DestroyAllEnemies()
        {
            // Each registered manager gets the EnemyDestroy signal rather than a kill statistic,
            // loses its health bar, and has its prefab root destroyed when its body object still
            // exists.
            lock (_enemies)
            {
                try
                {
                    foreach (var key in _enemies.Keys)
                    {
                        if (_enemies.TryGetValue(key, out var enemy))
                        {
                            _barManager.Remove(enemy.GetObject);
                            _enemyDestroy.Fire(enemy);
                            if (enemy.GetObject != null)
                            {
                                UnityEngine.Object.Destroy(enemy.GetObject.transform.parent.gameObject);
                            }                           
                            enemy.Destroy();
                        }
                    }
                }
                catch (InvalidOperationException e)
                {
                    // If enumeration throws InvalidOperationException the rest of the loop is
                    // skipped, but the registry is still cleared and every prefab resource listed
                    // in EnemyPrefab is unloaded below.
                    Debug.LogError("[EnemyFabric] DestroyAllEnemies|" + e.Message);
                }
                _enemies.Clear();
                _enemyPrefab.DisposeAll();
               
            }
        }

        /// <summary>
        /// Get instance for enemy
        /// </summary>
        public IEnemyManager GetManager(GameObject obj)
        {
            // obj must be the body object because the registry is keyed by body instance IDs;
            // passing the prefab root returns null.
            var id = obj.GetInstanceID();
            return GetManager(id);
        }

        /// <summary>
        /// Get instance for enemy
        /// </summary>
        public IEnemyManager GetManager(int id)
        {
            return !_enemies.TryGetValue(id, out var result) ? null : result;
        }

        public Dictionary<int, IEnemyManager> GetManagers()
        {
            // Returns the live dictionary rather than a copy, so changes made by callers change
            // the registry itself.
            return _enemies;
        }

        public bool HasManager(string uid)
        {
            // Linear scan comparing each manager's GetTruncateUid with uid; returns true on the
            // first match and false for an empty registry.
            foreach (var enemy in _enemies)
            {
                if (enemy.Value.GetTruncateUid.Equals(uid))
                {
                    return true;
                }
            }

            return false;
        }

        private IEnemyManager GetManager(TypeManager type)
        {
            IEnemyManager manager;

            // Maps each TypeManager value to a new concrete manager; any value not listed here
            // throws ArgumentOutOfRangeException.
            switch (type)
            {
                case TypeManager.Crab:
                    manager = new Crab.CrabManager();
                    break;
                case TypeManager.Spider:
                    manager = new Spider.EnemyManager();
                    break;
                case TypeManager.ZombieTutorial:
                    manager = new DefaultNamespace.Survival.Ai.Enemy.ZombieAI.ManagerZombie();
                    break;
                case TypeManager.ZombieSwimmer:
                    manager = new DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI.ManagerSwimmer();
                    break;
                case TypeManager.ZombieSwimmerOnRaft:
                    manager = new DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerOnRaft.ManagerSwimmerOnRaft();
                    break;
                case TypeManager.ZombieCommando:
                    manager = new DefaultNamespace.Survival.Ai.Enemy.ZombieCommando.ManagerCommando();
                    break;
                case TypeManager.ZombieCommandoOnRaft:
                    manager = new DefaultNamespace.Survival.Ai.Enemy.ZombieCommandoOnRaft.ManagerCommandoOnRaft();
                    break;
                case TypeManager.ZombieSoldier:
                    manager = new DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier.ManagerZombieSoldier();
                    break;
                case TypeManager.ZombieWalking:
                    manager = new DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking.ManagerZombieSoldierWalking();
                    break;
                case TypeManager.Shark:
                    manager = new DefaultNamespace.Survival.Ai.EnemyShark.ManagerEnemyShark();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Не определено создание менеджера врага в EnemyFabric",
                        type, null);
            }
            // Managers are plain objects, so their dependencies are injected here, before Create
            // calls Initialiaze on them.
            _di.Inject(manager);
            return manager;
        }

        private TypeManager GetTypeManager(string uid)
        {
            return _managers.Get(uid).Manager;
        }

        private IEnemyManager GetManager(string uid)
        {
            return GetManager(GetTypeManager(uid));
        }
    }
}
