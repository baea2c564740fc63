/*
 * Holds the survival game's configuration assets, assigned in the inspector, in a Zenject
 * ScriptableObjectInstaller and publishes them to the container. InstallBindings binds most assets
 * as instances of their own type. There are a few exceptions: quest data goes through the injected
 * A/B test manager, the pool and item prefabs get their own bindings, and one Status is built per
 * status setting. After binding, direct calls pass the item asset to stations, constructions and
 * each quest database and run its own Inject. The item, construction and station assets are also
 * exposed as read-only properties.
 */
namespace Installers
{
    using Acme.AbTest;
    using Acme.Joys;
    using Construct.Model;
    using DefaultNamespace.ModernShop;
    using DefaultNamespace.NewYear;
    using DefaultNamespace.TimeOffers;
    using DropContainers01.Resource;
    using InteractionObjects.LongUnlock;
    using Quests;
    using Setting.ScriptableObject01;
    using Survival;
    using Survival.Ai.Enemy.Models;
    using Survival.Ai.Vehicles;
    using Survival.Controllers;
    using Survival.Controllers.Windows;
    using Survival.Drag;
    using Survival.Components;
    using Survival.Islands.Data;
    using Survival.Islands.Data.Drop;
    using Survival.Islands.Data.Enemies;
    using Survival.Models;
    using Survival.Scales.DataBase;
    using Survival.Scales.Statuses;
    using Survival.Ux;
    using Survival.Weapon.Models;
    using Things.Models;
    using UnityEngine;
    using UnityEngine.Audio;
    using Zenject;


    [CreateAssetMenu(menuName = "Settings/Survival Settings", fileName = "SurvivalSettings")]
    public class SurvivalSettingsInstaller : ScriptableObjectInstaller<SurvivalSettingsInstaller>
    {
        /// <summary>
        /// Must be injected into the installer asset before InstallBindings runs, because the quest
        /// binding calls it; an unset manager makes that call throw NullReferenceException.
        /// </summary>
        [Inject] private AbTestManager _abTest;
    
        [Header("Player")]
        [SerializeField] private JoysPlayerSettings _player;
        [SerializeField] private MovementControllerSettings _motion;
        /// <summary>
        /// Bound as itself, and each entry of its Settings is also wrapped in its own Status
        /// binding.
        /// </summary>
        [SerializeField] private StatusesSettings _statusesSettings;
        [SerializeField] private HealthRegenerationSettings _healthRegenerationSettings;
        [SerializeField] private StartIngridients _startIngredient;
        [SerializeField] private PlayerLevels _playerLevels;
        [SerializeField] private ExtendableBackpackSettings _backpackSettings;

        [Header("Quests")]
        [SerializeField] private QuestsDatabase[] _questsData;
        [SerializeField] private Stories01.ScriptableObjects.Stories _stories;
        
        [Header("Inventory")]
        [SerializeField] private Items _items;
        [SerializeField] private ArmsData _armsData;
        [SerializeField] private Pickables _pickables;
        [SerializeField] private ResourcesDataBase _resources;
        [SerializeField] private Stations _stations;

        [Header("Buildings")]
        [SerializeField] private Construct.Model.Coordinates.Settings _construction;
        [SerializeField] private Constructions _constructions;

        [Header("Floating")]
        [SerializeField] private FloatingItemsManager.Settings _floating;
        [SerializeField] private PoolManager _pool;
        [SerializeField] private PickableSpawner.Settings _spawner;

        /// <summary>
        /// The container exposes this asset only as IPrefabProvider, never under its concrete
        /// ItemPrefabs type.
        /// </summary>
        [SerializeField] private ItemPrefabs _itemPrefabs;
        [SerializeField] private ItemGenerator _generator;

        [SerializeField] private DropContainers _dropContainers;
        
        [SerializeField] private AudioMixer _mixer;
        
        [Header("Enemies")]
        [SerializeField] private EnemyModels _enemyModels;
        [SerializeField] private EnemyPrefab _modelsEnemy;
        [SerializeField] private EnemiesOnIslands _enemiesOnIslands;
        [SerializeField] private Managers _managers;
        
        [Header("Vehicles")]
        [SerializeField] private ModelVehicles _modelVehicles;
        
        [Header("Weapons")]
        [SerializeField] private WeaponModels _weaponModels;
        
        [Header("Islands")]
        [SerializeField] private IslandsEnvironmentObjects _islandsEnvironment;
        [SerializeField] private TrashPrefabs _trashPrefabs;
        [SerializeField] private IslandRequired _islandRequired;
        [SerializeField] private IslandPrefabs _islandPrefabs;
        [SerializeField] private DropPrefabs _dropPrefabs;
        [SerializeField] private Survival.Islands.ResOnIsland.Model.ResOnIslandData _resOnIslandData;
        [SerializeField] private Survival.Islands.ResOnIsland.Model.ResOnIslandPrefabs _resOnIslandPrefabs;
        [SerializeField] private LongUnlockData _longUnlockData;
        [SerializeField] private Survival.Islands.IslandDrop.IslandDropData _islandDrop;
        [SerializeField] private IslandMarkerData _islandMarkerData;

        [Header("Effects")]
        [SerializeField] private CharacteristicsData _characteristicsData;
        [SerializeField] private EffectsData _effectsData;

        [Header("Time Offers")]
        [SerializeField] private TimeOffersData _timeOffersData;
        [SerializeField] private TimeOffersGraphics _timeOffersGraphics;
        
        [Header("Processes")]
        [SerializeField] private ProcessesSettings _processesSettings;

        [Header("Raycaster")] 
        [SerializeField] private Survival.Activities.Pickup.Settings _pickupSettings;
        [SerializeField] private Survival.Activities.Station.Settings _stationSettings;
        [SerializeField] private Survival.Activities.PickupContainer.Settings _pickupContainerSettings;
    
        [Header("----- Time -----")]
        [SerializeField] private Other.WorldTime _worldTime;
    
        [Header("----- Graphics -----")]
        [SerializeField] private GraphicsSetting _graphics;
    
        [Header("----- Link -----")]
        [SerializeField] private DescriptionBase _descriptionBase;
    
        [Header("----- Christmas -----")]
        [SerializeField] private ChristmasGifts _christmasGifts;
        
        [Header("----- Other ------")]
        [SerializeField] private EventParams _eventParams;
        [SerializeField] private Boxes.BoxSettings _boxSettings;
        [SerializeField] private NewYearSettings _newYearSettings;
        [SerializeField] private Other.SocialButtonSettings _socialButtons;
        [SerializeField] private ModernShopData _modernShopData;

        public override void InstallBindings()
        {
            Container.BindInstance(_enemyModels);
            Container.BindInstance(_modelVehicles);
            Container.BindInstance(_modelsEnemy);
            Container.BindInstance(_islandPrefabs);
            Container.BindInstance(_enemiesOnIslands);
            Container.BindInstance(_managers);
            Container.BindInstance(_playerLevels);

            Container.BindInstance(_motion);
            Container.BindInstance(_startIngredient);
            // Binds whatever GetGroupData returns for the whole quest array, under that result's
            // type. Consumers therefore never see the array, while the final loop still injects
            // items into every array entry.
            Container.BindInstance(_abTest.GetGroupData(_questsData));
            Container.BindInstance(_stories);
            Container.BindInstance(_player);
            Container.BindInstance(_backpackSettings);
            Container.BindInstance(_construction);
            Container.BindInstance(_constructions);
            Container.BindInstance(_armsData);
            Container.BindInstance(_pickables);
            Container.BindInstance(_resources);
            Container.BindInstance(_stations);
            
            Container.BindInstance(_floating);
            // _pool is a prefab reference. AsSingle without NonLazy creates one PoolManager,
            // instantiated from that prefab the first time something resolves PoolManager, and
            // reuses it for every later request.
            Container.Bind<PoolManager>().FromComponentInNewPrefab(_pool).AsSingle();
            Container.BindInstance(_generator);
            // FromInstance binds the existing asset; unlike the pool, nothing is instantiated.
            Container.Bind<IPrefabProvider>().FromInstance(_itemPrefabs).AsSingle();
            Container.BindInstance(_spawner);

            Container.BindInstance(_mixer);

            // These three settings are distinct nested types, so their binding order has no effect
            // on resolution.
            Container.BindInstance(_pickupSettings);
            Container.BindInstance(_pickupContainerSettings);
            Container.BindInstance(_stationSettings);

            Container.BindInstance(_worldTime);
            Container.BindInstance(_graphics);
            Container.BindInstance(_descriptionBase);
            Container.BindInstance(_christmasGifts);

            Container.BindInstance(_eventParams);
            Container.BindInstance(_weaponModels);
            Container.BindInstance(_dropContainers);
            Container.BindInstance(_islandsEnvironment);
            Container.BindInstance(_trashPrefabs);
            Container.BindInstance(_islandRequired);
            Container.BindInstance(_dropPrefabs);
            Container.BindInstance(_resOnIslandData);
            Container.BindInstance(_islandDrop);
            Container.BindInstance(_islandMarkerData);
            Container.BindInstance(_resOnIslandPrefabs);
            Container.BindInstance(_longUnlockData);

            Container.BindInstance(_characteristicsData);
            Container.BindInstance(_effectsData);
            
            Container.BindInstance(_timeOffersData);
            Container.BindInstance(_timeOffersGraphics);
            
            Container.BindInstance(_processesSettings);
            Container.BindInstance(_boxSettings);
            Container.BindInstance(_newYearSettings);
            Container.BindInstance(_socialButtons);
            Container.BindInstance(_modernShopData);
            Container.BindInstance(_healthRegenerationSettings);
            Container.BindInstance(_statusesSettings);

            // Each setting becomes a separate Status binding. With two or more settings, a single
            // Status request is ambiguous in Zenject, so consumers have to request a List<Status>.
            foreach (var setting in _statusesSettings.Settings)
            {
                Container.BindInstance(new Status(setting));
            }

            // Wiring runs directly on the assets inside InstallBindings rather than through the
            // container, in this sequence: stations get items, then items run their own Inject,
            // then constructions initialize with items.
            _stations.Inject(_items);
            _items.Inject();
            _constructions.Initialize(_items);
            
            // Covers every database in the array, including ones that GetGroupData did not return.
            foreach (var datum in _questsData)
            {
                datum.Inject(_items);
            }
        }

        /// <summary>
        /// Lets code that holds this installer asset reach these databases without the container.
        /// The same objects are shared with the container, so changes made through the properties
        /// are seen on both sides.
        /// </summary>
        public Items Items => _items;

        public Constructions Buildings => _constructions;

        public Stations Stations => _stations;
    }
}
