/*
 * Tracks every construction placed in the current scene, keyed by section uid, and saves their
 * sections through the data service. Placement checks the Building for an empty cell, builds a
 * Section, registers it with the Building and then spawns its view. Spawning also sets up stations
 * and drop containers and recomputes the raft extents. Load rebuilds everything from the saved
 * BuilderJson, under the sandbox key or the normal key, and only then sets _loaded, which Save and
 * the build statistic depend on. Removal runs through RemoveObject, which also removes children
 * left without support, one level after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Acme.Cloud.DataService.Interfaces;

using Construct.Intereface;
using Construct.Model;

using Installers;

using Survival.Controllers;

using UnityEngine;
using DropContainers01;

using Setting.ScriptableObject01;

using Statistics.Signals;

using Survival.GlobalMap;
using Survival.Models;
using Survival.Components;
using Survival.Signals;

using Zenject;

namespace Construct.Controllers
{
public class Builder
{
    /// <summary>
    /// Tag given to every view in CreateView.
    /// </summary>
    private const    string                   _builTag           = "Build";
    /// <summary>
    /// Layer given to instances that carry a UIStationComponent.
    /// </summary>
    private const    int                      _layerStation      = 19;
    /// <summary>
    /// Layer given to constructions of kind HighStructure.
    /// </summary>
    private const    int                      _layerHighStructure = 25;
    private readonly Building                 _building;
    private readonly Constructions            _constructions;
    private readonly DiContainer              _diContainer;
    private readonly StationManager           _stationManager;
    private readonly Coordinates              _coordinates;
    private readonly WoodChop                 _woodChop;
    private readonly IDataService             _dataService;
    private readonly GraphicsSetting          _graphics;
    private readonly PlayerPositionManager    _playerPositionManager;
    private readonly ConstructionCreate       _constructionCreate;

    private readonly BuildingsChange _buildingsChange;
    private readonly DropContainerManager    _dropContainerManager;
    private readonly ConstructionDestroy     _constructionDestroy;
    private readonly StatisticsAdd           _statisticsAdd;

    /// <summary>
    /// Parent of all spawned views. It is created anew by CreateParent on each Load, so before the
    /// first Load it is null and Unity places views at the scene root.
    /// </summary>
    private Transform                     _container;
    /// <summary>
    /// Stays false until Load has replayed the saved sections. Save does nothing while it is false,
    /// and the build statistic is skipped, so replaying a save neither rewrites it nor counts as
    /// new builds.
    /// </summary>
    private bool                          _loaded;
    /// <summary>
    /// Keyed by instance uid. Create regenerates the section guid until it is unique, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    private readonly Dictionary<string, ConstructionInstance> _instances = new Dictionary<string, ConstructionInstance>();
    /// <summary>
    /// Largest distance of any instance from the world origin plus 6, recomputed on each
    /// Instantiate. GetRecommenedDistance never returns less than 6.
    /// </summary>
    private float                         _recommendedRadiusForShark;
    /// <summary>
    /// Largest absolute x (and below, z) of Foundation-layer instances plus 0.5. These are cached
    /// and refreshed only when an instance is added, so removals do not shrink them.
    /// </summary>
    private float                         _raftSizeByCoordX;
    private float                         _raftSizeByCoordZ;

    /// <summary>
    /// The normal-mode save key comes from SettingsPrefs. The sandbox key is fixed, and Save and
    /// Load pick between the two by SaveGameManager.SandboxEnabled.
    /// </summary>
    private string _saveKey;
    private string _saveKeySandbox;
    /// <summary>
    /// Normal-mode save, read lazily by IsItemInNormalModeBuilded. It is assigned only there, so
    /// once read it is not reloaded.
    /// </summary>
    private BuilderJson _tempBuilding;
    private bool _isListen;

    public Builder(Building            building,
                        IDataService           dataService,
                        Constructions          constructions,
                        DiContainer            diContainer,
                        StationManager         stationManager,
                        Coordinates            coordinates,
                        GraphicsSetting        graphics,
                        WoodChop               woodChop,
                        PlayerPositionManager  playerPositionManager, 
                        ConstructionCreate     constructionCreate,
                        BuildingsChange        buildingsChange,
                        DropContainerManager   dropContainerManager,
                        StatisticsAdd          statisticsAdd,
                        ConstructionDestroy    constructionDestroy)
    {
        _building  = building;
        _dataService  = dataService;
        _constructions  = constructions;
        _diContainer  = diContainer;
        _stationManager  = stationManager;
        _coordinates  = coordinates;
        _woodChop  = woodChop;
        _graphics  = graphics;
        _playerPositionManager  = playerPositionManager;
        _constructionCreate = constructionCreate;
        _buildingsChange    = buildingsChange;
        _dropContainerManager  = dropContainerManager;
        _constructionDestroy = constructionDestroy;
        _statisticsAdd       = statisticsAdd;
        
        _saveKey = SettingsPrefs.GetKey("Builder");
        _saveKeySandbox = "save.sandbox.building";

        if (_isListen)
        {
            _constructionDestroy.Unlisten(RemoveObject);
        }
        
        // Subscribes RemoveObject to ConstructionDestroy, so destroy signals go through the same
        // removal path as direct calls.
        _constructionDestroy.Listen(RemoveObject);
    }
    


    /// <summary>
    /// Returns null when the construction is null or the Building reports the cell as taken.
    /// Otherwise the position is snapped to a grid location for the section, while the exact
    /// position and rotation are kept as given. The save is written at once, which does nothing
    /// before Load.
    /// </summary>
    public ConstructionInstance Create(Construct.Model.Construction        construction,
                                            Air             placement,
                                            Vector3        position, Quaternion rotation)
    {
        if (construction == null)
        {
            return null;
        }

        if (!_building.IsEmpty(position, placement))
        {
            return null;
        }

        Construct.Model.Location location = _coordinates.ToGrid(position);
        Section section = new Section(location, placement, construction.Uid, position, rotation);
                
        var instance = Create(section, construction);
        
        Save();
        
        return instance;
    }

    /// <summary>
    /// Also used by Load to replay saved sections. ConstructionCreate is fired on every call,
    /// including replays, unlike the statistic in Instantiate, which waits for _loaded.
    /// </summary>
    public ConstructionInstance Create(Section section, Construction construction)
    {
        if (section == null)
        {
            throw new NullReferenceException("Can't add null section construction: " + construction.Uid);
        }
        
        _constructionCreate.Fire(construction.Uid);
                
        // A saved or generated uid may already be a key. Regenerating avoids the exception from
        // _instances.Add in Instantiate.
        while (_instances.ContainsKey(section.Uid))
        {
            section.GenerateGuid();
        }

        // The section goes into the Building before its view exists, so occupancy and support
        // queries already see it.
        _building.Add(section);
        
        return Instantiate(section, construction);
    }

    private ConstructionInstance Instantiate(Section section, Construction construction)
    {
        ConstructionInstance instanse = CreateView(section, construction);

        // A station gets its own layer, and its uid is made per-copy by appending the section uid,
        // so station S in section G becomes "S.G". The station manager and any collector then use
        // that combined uid, so each placed copy keeps separate state.
        UIStationComponent stationComponent =
            instanse.GetComponent<UIStationComponent>();
        if (stationComponent != null)
        {
            instanse.gameObject.layer = _layerStation;
            
            string newUid = stationComponent.Uid  + "." + section.Uid;

            stationComponent.Uid = newUid;

            _stationManager.InitializeStation(stationComponent); 
            
            CollectorController collector = instanse.GetComponent<CollectorController>();
            if (collector != null)
            {
                collector.Uid = newUid;
            }

            // For each input of the first recipe, decoration i is shown when input cell i holds at
            // least the required amount. Cells are matched to consume entries by index.
            ChristmasTreeView tree = instanse.GetComponent<ChristmasTreeView>();
            if (tree != null)
            {
                StationInstance station = _stationManager.FindInstance(stationComponent.Uid);
                for (int i = 0; i < station.Recipes[0].Consume.Length; i++)
                {
                    if (station.StorageInput.Cells[i].Quantity >= station.Recipes[0].Consume[i].Amount)
                    {
                        tree.Show(i);
                    }
                }
            }
        }
        
        DropContainerComponent dropContainer =
            instanse.GetComponent<DropContainerComponent>();
        if (dropContainer != null)
        {
            _dropContainerManager.CreateContainer(dropContainer, true);
        }
        
        // Registered only after station and container setup. This recompute scans all instances,
        // so each placement costs time linear in the number of instances.
        _instances.Add(instanse.Uid, instanse);
        // For example, if the farthest instance lies at magnitude 10, the recommended radius
        // becomes 16.
        _recommendedRadiusForShark = MostDistantConstruction() + 6f;
        _raftSizeByCoordX = MostDistantCoord("x");
        _raftSizeByCoordZ = MostDistantCoord("z");

        // Counts a build only after Load, so replayed sections add nothing to the statistics.
        if (_loaded)
        {
            _statisticsAdd.Fire("build.item." + instanse.Element, 1);
        }
        
        return instanse;
    }

    /// <summary>
    /// Instantiates the prefab for the section's current Level at the stored position, with only a
    /// yaw rotation, under _container. It then scales the object, attaches ConstructionInstance set
    /// from the section, runs Zenject injection on the object and tags it. ChangeView calls this
    /// directly, so it does no station setup and no registration.
    /// </summary>
    private ConstructionInstance CreateView(Section section, Construction construction)
    {
        GameObject parentObj = GameObject.Instantiate(
            construction.Prefab(section.Level),
            section.Position
            , Quaternion.Euler(0, section.Angle, 0)
            , _container
        );
        parentObj.transform.localScale *= construction.Scale;
        if (construction.Kind == Construction.ConstructionKind.HighStructure)
        {
            parentObj.layer = _layerHighStructure;
        }
        ConstructionInstance instance =
            parentObj.AddComponent<ConstructionInstance>().Set(section);
        _diContainer.InjectGameObject(parentObj);
        instance.tag = _builTag;
        return instance;
    }

    /// <summary>
    /// In sandbox mode the answer comes from the normal-mode save, not from what is built in the
    /// scene. Otherwise it checks the live instances.
    /// </summary>
    public bool IsItemAlreadyBuilded(string element)
    {
        
        if (global::Save.SaveGameManager.SandboxEnabled)
        {
            return IsItemInNormalModeBuilded(element);
        }
        
        foreach (var pair in _instances)
        {
            if (pair.Value.Element.Equals(element))
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Returns false when there is no normal-mode save. The first successful read is cached in
    /// _tempBuilding.
    /// </summary>
    private bool IsItemInNormalModeBuilded(string element)
    {
        if (_tempBuilding == null)
        {
            _tempBuilding = _dataService.GetObject<BuilderJson>(_saveKey);
        }
        
        if (_tempBuilding == null)
        {
            return false;
        }
        
        foreach (var section in _tempBuilding.Sections)
        {
            if (section.Element == element)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// One entry per instance, so duplicates are kept, for example two walls give the same element
    /// twice.
    /// </summary>
    public List<string> GetBuildedItems()
    {
        List<string> uids = new List<string>();
        foreach (var pair in _instances)
        {
            uids.Add(pair.Value.Element);
        }

        return uids;
    }

    /// <summary>
    /// Looks for the element among the input cells of every station instance. The first station
    /// whose instance, storage or cells is null ends the search with false, and later stations are
    /// not checked.
    /// </summary>
    public bool IsItemInChest(string element)
    {
        foreach (var pair in _instances)
        {
            UIStationComponent station = pair.Value.gameObject.GetComponent<UIStationComponent>();
            
            if (station != null)
            {
                Survival.Models.StationInstance stationInstance = _stationManager.FindInstance(station.Uid);

                if (stationInstance == null 
                    || stationInstance.StorageInput == null
                    || stationInstance.StorageInput.Cells == null)
                {
                    return false;
                }
                
                for (int i = 0; i < stationInstance.StorageInput.Cells.Length; i++)
                {
                    if (stationInstance.StorageInput.Cells[i].Thing != null)
                    {
                        if (stationInstance.StorageInput.Cells[i].Thing.Uid.Uid == element)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Notifies BuildingsChange, then writes all current sections under the key for the active mode
    /// and flushes the data service. Sections of unknown constructions skipped by Load are not in
    /// _instances, so they drop out here.
    /// </summary>
    public void Save()
    {
        if (!_loaded)
        {
            return;
        }
        
        _buildingsChange.Fire(GetBuildedItems());
        
        BuilderJson asset = new BuilderJson();

        foreach (var pair in _instances)
        {
            asset.Sections.Add(pair.Value.Section);
        }

        var key = global::Save.SaveGameManager.SandboxEnabled ? _saveKeySandbox : _saveKey;
        
        _dataService.SetObject(key, asset);
        _dataService.Save();
    }

    /// <summary>
    /// A new root is made on every Load. The previous root object is not touched here.
    /// </summary>
    private void CreateParent()
    {
        _container = new GameObject("Construction").transform;
        _container.tag = "BuildFoundation";
    }

    /// <summary>
    /// Static, so all Builder objects share it. It holds the element names from the normal-mode
    /// save, filled only by a Load in sandbox mode, and is empty before that.
    /// </summary>
    private static List<string> _mainGameBuildings = new List<string>();
    
    /// <summary>
    /// Does nothing and returns false in the Map, Splash and GameOver scenes. Otherwise it clears
    /// the dictionary, which does not destroy existing views, makes a new root and replays the
    /// saved sections for the active mode. It returns true only when the save held at least one
    /// section.
    /// </summary>
    public bool Load()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Splash" ||
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameOver"
            )
        {
            return false;

        }
        _instances?.Clear();
        _loaded = false;
        CreateParent();

        var key = global::Save.SaveGameManager.SandboxEnabled ? _saveKeySandbox : _saveKey;
        
        BuilderJson asset = _dataService.GetObject<BuilderJson>(key);

        if (asset != null)
        {
            TransformHelpers.DestroyChildren(_container);
            foreach (Section section in asset.Sections)
            {
                // Old element names are mapped to their current ones before lookup, so "Wall"
                // becomes "WoodenWall" and still resolves.
                switch (section.Element)
                {
                    case "Wall":
                        section.Element = "WoodenWall";
                        break;
                    case "Fence":
                        section.Element = "WoodenFence";
                        break;
                    case "Foundation":
                        section.Element = "WoodenFoundation";
                        break;
                }
                
                Construction construction;
                // Sections whose construction cannot be found are skipped silently and so vanish
                // from the next save.
                if (_constructions.FindSafe(section.Element, out construction))
                {
                    Create(section, construction);
                }
            }
        }
        // Set only after the replay, so replayed Create calls neither save nor fire the build
        // statistic.
        _loaded = true;
                
        // Shows the constructions only when the active scene is named "Game".
        _woodChop.ShowConstructions(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game");
        
        RemoveUnnecessaryBuilding();
        
        _buildingsChange.Fire(GetBuildedItems());

        // In sandbox mode this records which elements exist in the normal-mode save, for the
        // static IsBuildInMainGame.
        if (global::Save.SaveGameManager.SandboxEnabled)
        {
            var buildsInMainGame = _dataService.GetObject<BuilderJson>(_saveKey);

            _mainGameBuildings = buildsInMainGame != null
                ? buildsInMainGame.Sections.Select(x => x.Element).ToList()
                : new List<string>();
        }

        return asset != null && asset.Sections.Count > 0;

    }

    public static bool IsBuildInMainGame(string uid)
    {
        return _mainGameBuildings.Contains(uid);
    }

    /// <summary>
    /// The lookup is by dictionary key, that is by section uid. An entry is removed only when its
    /// key equals one of these strings.
    /// </summary>
    private void RemoveUnnecessaryBuilding()
    {
        string[] uidForDelete = new string[]
        {
            "HalloweenPumpkin",
            "HalloweenStation",
            "ChristmasTreeStation",
            "LobsterTrap",
            "NetForCatching"
        };
        
        foreach (var uid in uidForDelete)
        {
            if (_instances.ContainsKey(uid))
            {
                RemoveObject(uid);
            }
        }
    }

    public void RemoveObject(ConstructionInstance instance)
    {
        RemoveObject(instance.Uid);
    }

    /// <summary>
    /// An unknown uid is caught, logged and gives false. The wood-chop effect plays before the
    /// ground check, so it also plays when removal is refused. Success destroys the view and
    /// removes dependent children, but does not call Save.
    /// </summary>
    public bool RemoveObject(string uid)
    {
        bool result;
        try
        {
            ConstructionInstance instance = _instances[uid];

            if (instance == null || instance.gameObject == null)
            {
                result = false;
            }
            else
            {
                Construction construction = _constructions.Find(instance.Section.Element);
                if (instance.Element != "ColliderBarrier")
                {
                    if (instance.GetComponent<BoxCollider>() != null)
                        _woodChop.Show(instance.transform.position + instance.GetComponent<BoxCollider>().center);
                    else
                        _woodChop.Show(instance.transform.position);
                }
                

                // The last Ground section cannot be removed. With a single foundation CountGround
                // is 1, so the call returns false and the construction stays.
                if (construction.SectionType == SectionType.Ground &&
                    CountGround() <= 1)
                {
                    result = false;
                }
                else
                {
                    // IDestroyable components in the hierarchy are notified before any bookkeeping
                    // changes.
                    IDestroyable[] destroy =
                        instance.GetComponentsInChildren<IDestroyable>();
                    foreach (var d in destroy)
                    {
                        d.OnDestroyed();
                    }

                    _building.Remove(instance.Section);
                    _instances.Remove(uid);
                    instance.Destory();
                    // Runs after the section has left the Building, so HasSupport no longer counts
                    // it. Each unsupported child goes back through RemoveObject, and removal
                    // spreads outward.
                    RemoveChilds(instance);

                    result = true;
                }

            }
        }
        catch (KeyNotFoundException ex)
        {
            Debug.Log("KeyNotFoundException " + ex.Message);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Raises the section's Level and replaces the view with the prefab for the new level under the
    /// same key. An unknown uid throws KeyNotFoundException. Station and container setup is not
    /// rerun, and nothing is saved.
    /// </summary>
    public void ChangeView(string uid)
    {
        ConstructionInstance instance = _instances[uid];
        Construction construction = _constructions.Find(instance.Element);

        instance.Section.Level++;
        ConstructionInstance newInstance = CreateView(instance.Section, construction);

        _instances[uid] = newInstance;
        instance.Destory();
    }

    /// <summary>
    /// Scans every instance, so each removal costs time linear in the number of instances.
    /// </summary>
    private int CountGround()
    {
        int count = 0;

        foreach (var pair in _instances)
        {
            Construction construction =
                _constructions.Find(pair.Value.Section.Element);

            if (construction.SectionType == SectionType.Ground)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns the position of the first section in the given placement that has an empty child
    /// slot facing freePlace. It returns (0, 3, 0) when none is found, and also as soon as a
    /// section's construction cannot be found.
    /// </summary>
    public Vector3 GetFreeSectionAir(Air place, Air freePlace)
    {
        Section[] sections = _building.GetSectionsByAir(place);
        foreach (Section section in sections)
        {
            Construction construction = _constructions.Find(section.Element);
            
            
            if (construction == null)
            {
                return new Vector3(0, 3, 0);
            }
            
            SectionChild[] childs = GetChilds(section, construction.SectionType);
            foreach (SectionChild child in childs)
            {
                Section scrap;
                if (child.Orientation == freePlace &&
                    _building.IsEmpty(child, out scrap))
                {
                    return section.Position;
                }
            }
        }
            
        return new Vector3(0, 3, 0);
    }

    /// <summary>
    /// Does nothing when the construction cannot be found or its section type has no child slots.
    /// </summary>
    private void RemoveChilds(ConstructionInstance construction)
    {
        Construction info = _constructions.Find(construction.Element);
        if (info == null)
        {
            return;
        }
                
        SectionChild[] childs = GetChilds(
            construction.Section,
            info.SectionType);
        if (childs != null)
        {
            foreach (SectionChild child in childs)
            {
                TryRemoveChild(child);
            }
        }
    }

    /// <summary>
    /// A child slot is removed only when it is occupied and the section there has lost all support.
    /// </summary>
    private void TryRemoveChild(SectionChild child)
    {
        Section section;
        if (!_building.IsEmpty(
            child, out section) &&
            !HasSupport(section))
        {
            RemoveObject(section.Uid);
        }
    }

    /// <summary>
    /// Uses the support type declared by the section's own construction.
    /// </summary>
    public bool HasSupport(Section section)
    {
        return HasSupport(section, GetElement(section.Element).SupprotType);
    }

    /// <summary>
    /// A section counts as supported when some occupied support slot holds a section that lists
    /// this section among its own children. The loops stop at the first match, and a support type
    /// without support slots gives false.
    /// </summary>
    public bool HasSupport(Section section, SectionType supportType)
    {
        bool result = false;
        SectionChild[] supports =
            GetSupportChilds(section, supportType);
        if (supports != null)
        {
            foreach (SectionChild support in supports)
            {
                Section supportSection;
                if (!_building.IsEmpty(support, out supportSection))
                {
                    SectionChild[] supportChilds =
                        GetChilds(supportSection, GetElement(supportSection.Element).SupprotType);
                    if (supportChilds != null)
                    {
                        foreach (SectionChild child in supportChilds)
                        {
                            if (child.CompareTo(section))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                    if (result) break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Largest absolute x or z among Foundation-layer instances plus 0.5. For foundations at x = -3
    /// and x = 2 it gives 3.5. With no foundations, or any key other than "x" or "z", it gives 0.5.
    /// </summary>
    private float MostDistantCoord(string coord)
    {
        float distance = 0;
        
        foreach (var i in _instances)
        {
            if (i.Value.gameObject.layer == LayerMask.NameToLayer("Foundation"))
            {
                switch (coord)
                {
                    case "x":
                        if (Mathf.Abs(i.Value.transform.position.x) > distance)
                        {
                            distance =
                                Mathf.Abs(i.Value.transform.position.x);
                        }
                        break;
                    case "z":
                        if (Mathf.Abs(i.Value.transform.position.z) > distance)
                        {
                            distance =
                                Mathf.Abs(i.Value.transform.position.z);
                        }
                        break;
                }
            }
        }

        return distance + .5f;
    }
    
    /// <summary>
    /// Largest distance of any instance from the world origin, or 0 when there are none.
    /// </summary>
    private float MostDistantConstruction()
    {
        float distance = 0;
        
        foreach (var i in _instances)
        {
            if (i.Value.transform.position.magnitude > distance)
            {
                distance =
                    i.Value.transform.position.magnitude;
            }
        }

        return distance;
    }

    /// <summary>
    /// Recomputed only while the cached value is 0. MostDistantCoord never returns less than 0.5,
    /// so after one computation the cache stays until the next Instantiate.
    /// </summary>
    public float GetRaftLengthByCoordX()
    {
        if (_raftSizeByCoordX == 0)
        {
            _raftSizeByCoordX = MostDistantCoord("x");
        }
        
        return _raftSizeByCoordX;
    }
    
    public float GetRaftLengthByCoordZ()
    {
        if (_raftSizeByCoordZ == 0)
        {
            _raftSizeByCoordZ = MostDistantCoord("z");
        }
        
        return _raftSizeByCoordZ;
    }
    
    public float GetRecommenedDistance()
    {
        if (_recommendedRadiusForShark < 6f)
            return 6f;
        return _recommendedRadiusForShark;
    }

    /// <summary>
    /// Child slots for each section type. Both in-water types use the SupportGround slots, and any
    /// other type has none.
    /// </summary>
    private SectionChild[] GetChilds(Section section, SectionType type)
    {
        switch (type)
        {
            case SectionType.Ground:
                return section.Ground();
            case SectionType.Wall:
                return section.Wall();
            case SectionType.Center:
                return section.Center();
            case SectionType.InWater:
                return section.SupportGround();
            case SectionType.InWaterConnected:
                return section.SupportGround();
            default:
                return null;
        }
    }
    
    /// <summary>
    /// Support slots for each support type. None means the section needs no support to stay.
    /// </summary>
    private SectionChild[] GetSupportChilds(Section section, SectionType supportType)
    {
        switch (supportType)
        {
            case SectionType.Ground:
                return section.SupportGround();
            case SectionType.Wall:
                return section.SupportWall();
            case SectionType.Center:
                return section.SupportBarrle();
                
            case SectionType.AirGround:
                return section.SupportAir();
            case SectionType.InWater:
                return section.SupportGround();
            case SectionType.InWaterConnected:
                return section.SupportGround();
            default:
                return null;
        }
    }

    public Construction GetElement(string uid)
    {
        return _constructions.Find(uid);
    }

    public ConstructionInstance Find(string uid)
    {
        if (_instances.ContainsKey(uid))
        {
            return _instances[uid];
        }

        return null;
    }

    /// <summary>
    /// True when at least amount instances have this exact element. With amount 0 it is always
    /// true.
    /// </summary>
    public bool IsBuild(string uid, int amount = 1)
    {
        int count = _instances.Values.Count(x => x.Element == uid);
        return  count >= amount;
    }

    public List<ConstructionInstance> GetConstructions()
    {
        List<ConstructionInstance> list = new List<ConstructionInstance>();
        foreach (var i in _instances)
        {
            list.Add(i.Value);
        }
        return list;
    }

    /// <summary>
    /// Matches by substring of the element name and returns whichever match comes first in the
    /// dictionary's order.
    /// </summary>
    public ConstructionInstance GetFirst(string name)
    {
        return _instances.Values.FirstOrDefault(x => x.Element.Contains(name));
    }

    /// <summary>
    /// Hands station and drop-container components to their managers so the moved object is updated
    /// there.
    /// </summary>
    public void Replace(ConstructionInstance instance)
    {
        UIStationComponent station =
            instance.GetComponent<UIStationComponent>();
        if (station != null)
        {
            _stationManager.Replace(station);
        }
        
        DropContainerComponent container =
            instance.GetComponent<DropContainerComponent>();
        if (container != null)
        {
            _dropContainerManager.Replace(container);
        }
    }

    /// <summary>
    /// Returns true for a null instance or an unknown construction, so callers treat those as
    /// having children. Constructions whose support type is None always give false, even when their
    /// child slots are occupied.
    /// </summary>
    public bool HasChilds(ConstructionInstance construction)
    {
        if (construction == null)
        {
            return true;
        }
        
        Construction info = _constructions.Find(construction.Element);
        if (info == null)
        {
            return true;
        }
                
        SectionChild[] childs = GetChilds(
            construction.Section,
            info.SectionType);
        bool result = false;
        if (info.SupprotType != SectionType.None && childs != null)
        {
            foreach (SectionChild child in childs)
            {
                Section scrap;
                if (!_building.IsEmpty(child, out scrap))
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Empties only the dictionary. Views and the sections held by the Building are left as they
    /// are.
    /// </summary>
    public void Clear()
    {
        _instances.Clear();
    }
}
}
