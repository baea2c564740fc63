/*
 * Asset-based installer that makes the data assets set in the inspector injectable under their own
 * types: player, quest, inventory, building, enemy, vehicle, weapon, time, graphics and event
 * data. The quest data is first narrowed by the injected AbTestManager, and the item prefabs are
 * exposed only as IPrefabProvider. The status settings asset is not bound itself; each of its
 * entries becomes its own Status instance.
 */
using Acme;
using Acme.AbTest;
using Acme.Helpers;
using Construct.Model;
using Construct.Model.Coordinates;
using Acme.Joys;
using DropContainers01;
using DropContainers01.Resource;
using Other;
using Quests;
using Setting.ScriptableObject01;
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Vehicles;
using Survival.Models;
using Survival;
using Survival.Controllers;
using Survival.Scales;
using Survival.Drag;
using Survival.Scales.Statuses;
using Survival.Signals;
using Survival.Ux;
using Survival.Weapon.Models;
using Survival.Windows;
using DefaultNamespace;

namespace Installers
{
    [CreateAssetMenu(menuName = "Settings/Otmel Settings", fileName = "OtmelSettings")]
    public class OtmelSettingsInstaller : ScriptableObjectInstaller<SurvivalSettingsInstaller>
    {
        /// <summary>
        /// This field is injected into the installer, so it has to be resolvable when Zenject
        /// injects this asset, before the bindings below exist; InstallBindings depends on it.
        /// </summary>
        [Inject]
        private AbTestManager _abTest;
        
        #region Inspector

        /// <summary>
        /// Header attributes only group the fields in the inspector.
        /// </summary>
        [Header("Player")]
        [SerializeField]
        private JoysPlayerSettings _player;
        
        [SerializeField] 
        private MovementControllerSettings _motion;
        
        [SerializeField]
        private StatusesSettings _statusesSettings;
        
        [SerializeField]
        private StartIngridients _startIngredient;

        [SerializeField] 
        private PlayerLevels _playerLevels;

        [SerializeField]
        private ExtendableBackpackSettings _backpackSettings;
        
        [Header("Quests")]
        [SerializeField]
        private QuestsDatabase[] _questsData;
        
        [Header("Inventory")]
        [SerializeField]
        private Items _items;
        
        [SerializeField]
        private ArmsData _armsData;

        [SerializeField]
        private Pickables _pickables;

        [SerializeField]
        private ResourcesDataBase _resources;
        
        [SerializeField]
        private Stations _stations;

        [Header("Buildings")]
        [SerializeField]
        private Construct.Model.Coordinates.Settings _construction;

        [SerializeField]
        private Constructions _constructions;

        [Header("Floating")]
        [SerializeField] 
        private ItemPrefabs _itemPrefabs;
        
        [SerializeField]
        private ItemGenerator _generator;

        [SerializeField]
        private DropContainers _dropContainers;
        
        [SerializeField]
        private AudioMixer _mixer;

        [Header("Enemies")]
        [SerializeField]
        private EnemyModels _enemyModels;
        
        [SerializeField]
        private EnemyPrefab _modelsEnemy;

        [Header("Vehicles")]
        [SerializeField]
        private ModelVehicles _modelVehicles;
        
        [Header("Weapons")] 
        [SerializeField]
        private WeaponModels _weaponModels;
        
        [Header("Raycaster")]
        [SerializeField]
        private Survival.Activities.Pickup.Settings _pickupSettings;
        
        [SerializeField]
        private Survival.Activities.Station.Settings _stationSettings;
        
        [SerializeField]
        private Survival.Activities.PickupContainer.Settings _pickupContainerSettings;

        [Header("----- Time -----")]
        [SerializeField]
        private WorldTime _worldTime;

        [Header("----- Graphics -----")]
        [SerializeField]
        private GraphicsSetting _graphics;
        
        [Header("----- Link -----")]
        [SerializeField]
        private DescriptionBase _descriptionBase;

        [Header("----- Christmas -----")]
        [SerializeField]
        private ChristmasGifts _christmasGifts;
        
        [Header("----- Other ------")]
        [SerializeField]
        private EventParams _eventParams;

        #endregion

        /// <summary>
        /// Binding order has no effect on resolution, which happens after installation. Only the
        /// quest line, the prefab provider line and the status loop do more than expose a field.
        /// </summary>
        public override void InstallBindings()
        {
            // BindInstance registers each object under its concrete type, so two fields of the
            // same type here would conflict for single-value injection.
            Container.BindInstance(_enemyModels);
            Container.BindInstance(_modelVehicles);
            
            Container.BindInstance(_modelsEnemy);
            Container.BindInstance(_playerLevels);

            Container.BindInstance(_motion);
            Container.BindInstance(_startIngredient);
            
            // The binding holds what GetGroupData returns for the quest arrays, not the array
            // itself; consumers inject the type of that result.
            Container.BindInstance(_abTest.GetGroupData(_questsData));
            
            Container.BindInstance(_player);
            
            Container.BindInstance(_backpackSettings);
            
            Container.BindInstance(_construction);
            Container.BindInstance(_constructions);
            Container.BindInstance(_armsData);
            Container.BindInstance(_pickables);
            Container.BindInstance(_resources);
            Container.BindInstance(_stations);
            Container.BindInstance(_generator);
            Container.BindInstance(_dropContainers);
            // Bound only under IPrefabProvider, so a request for ItemPrefabs itself finds nothing
            // from this binding.
            Container.Bind<IPrefabProvider>().FromInstance(_itemPrefabs).AsSingle();
            
            Container.BindInstance(_mixer);

            Container.BindInstance(_pickupSettings);
            Container.BindInstance(_pickupContainerSettings);
            Container.BindInstance(_stationSettings);

            Container.BindInstance(_worldTime);
            
            Container.BindInstance(_graphics);
            Container.BindInstance(_descriptionBase);
            
            Container.BindInstance(_christmasGifts);
            Container.BindInstance(_eventParams);
            
            Container.BindInstance(_weaponModels);
           
            // Each entry becomes a new Status bound under the same type. Zenject passes all of
            // them to a List<Status> dependency, while a single Status dependency resolves only
            // when there is exactly one entry. An empty Settings list binds no Status at all.
            foreach (var settings in _statusesSettings.Settings)
            {
                Container.BindInstance<Status>(new Status(settings));
            }
        }
    }
}
