/*
 * Registers with Zenject the services, window managers, signals and scene components that the
 * survival scene resolves. InstallBindings runs the private groups in a fixed sequence: signals,
 * helpers, player, inventory, effects, GUI, enemies and islands. It ends by wiring a CodePoint
 * entry for the HUD panel manager. Bindings marked AsSingle give one instance per container; those
 * also marked NonLazy are built once installation finishes, and the rest only on first injection.
 * The serialized start-quest name reaches both the tutorial manager's settings and the tutorial
 * view. The class also offers a static quit event and an editor menu command that wipes
 * PlayerPrefs.
 */
using System;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace;
using DamageSystem;
using DamageSystem.HelthBar;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.ModernShop.Other;
using DefaultNamespace.ModernShop.ShopInCraft;
using DefaultNamespace.NewYear;
using DefaultNamespace.NewYear.InfoPop;
using DefaultNamespace.NewYear.Popup;
using DefaultNamespace.RatingRaft;
using DefaultNamespace.Survival.Days;
using DefaultNamespace.Survival.GameOver;
using DefaultNamespace.Survival.StopTraining;
using DefaultNamespace.TimeOffers;
using DropContainers01;
using EnemyNotificationSystem.Static;
using InteractionObjects;
using InteractionObjects.LongUnlock;
using Markers;
using Markers.Signals;
using Other;
using Quests;
using Quests.SandBox;
using Quests.Signals;
using Save;
using Setting.Models;
using Spreadsheets.Stepables;
using Stories01.Managers;
using Stories01.Signals;
using Survival;
using Survival.Activities;
using Survival.Ai;
using Survival.Ai.Enemy;
using Survival.Ai.Raft;
using Survival.Ai.Vehicles;
using Survival.Controllers;
using Survival.Controllers.Processes.Windows.BuyMore;
using Survival.Controllers.Processes.Windows.NeedMore;
using Survival.Controllers.Windows.NeedMore;
using Survival.Drawers;
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Islands;
using Survival.Islands.ResOnIsland;
using Survival.Islands.View.Windows.Managers;
using Survival.MapEvents;
using Survival.Models;
using Survival.Player3d;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.SpecialOfferModul;
using Survival.Ux;
using Survival.Views;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Windows;
using Survival.Windows.Panels;
using Survival.Windows.Panels.ManufactureStation;
using Things;
using Tutorial;
using UnityEngine;
using Zenject;

namespace Installers
{
  /// <summary>
  /// As a MonoInstaller this component sits on a GameObject and runs when the Zenject context that
  /// lists it installs. Container is that context's DiContainer, so every binding below lives there
  /// and is visible to its child containers.
  /// </summary>
  public class SurvivalInstaller : MonoInstaller
  {
    /// <summary>
    /// Quest identifier set in the Inspector and read only while InstallBindings runs. Changing it
    /// after installation reaches neither TutorialManager.Settings nor the UITutorialView binding,
    /// because both took the value at install time.
    /// </summary>
    [SerializeField]
    private string _startQuest;

    /// <summary>
    /// Raised from OnApplicationQuit. Because the event is static, its handlers are held by the
    /// type rather than by this component, and they stay attached after the installer's scene
    /// unloads unless they remove themselves.
    /// </summary>
    public static event Action OnQuit;

    static SurvivalInstaller()
    {
      // Seeding the event with an empty handler lets OnApplicationQuit call Invoke without a null
      // check. Code outside the class can only add or remove handlers, and it has no reference to
      // this lambda, so it cannot take it away.
      OnQuit = () => { };
    }

    /// <summary>
    /// Zenject registers every binding here before it resolves any object, so a group may bind
    /// types that depend on services bound in a later group. NonLazy services are created only
    /// after all groups and the final EnterTo call have run.
    /// </summary>
    public override void InstallBindings()
    {
      // Signals come first for grouping only. Firing or subscribing to a signal type that was
      // never declared fails in Zenject, so each new signal class has to be added to one of the
      // DeclareSignal lists.
      InstallSignals();
      InstallHelpers();
      InstallPlayer();
      InstallInventory();
      InstallEffects();
      InstallGui();
      InstallEnemy();
      InstallIslands();
      // Runs after InstallUi has bound HudPanelManager, and creates a CodePoint<HudPanelManager>
      // that receives that manager type as its IWindowManager.
      EnterTo<HudPanelManager>();
    }

    private void InstallEffects()
    {
      Container.DeclareSignal<CharacteristicChanged>();
      Container.BindInterfacesAndSelfTo<CharacteristicSaveLoad>().AsSingle();
      // CharacteristicsManager is bound only under ICharacteristicManager, so injecting the
      // concrete class finds no binding. Unlike its neighbours, it is also not registered under
      // its other interfaces.
      Container.Bind<ICharacteristicManager>().To<CharacteristicsManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<CharacteristicFabric>().AsSingle();
      Container.BindInterfacesAndSelfTo<EffectsManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<EffectFabric>().AsSingle();
      Container.BindInterfacesAndSelfTo<EffectViewManager>().AsSingle();
      // StatusManager is NonLazy, so it is built at startup even if nothing injects it. The other
      // effect services in this group are built on first request.
      Container.BindInterfacesAndSelfTo<StatusManager>().AsSingle().NonLazy();
      // BindInterfacesTo registers PlayerStuckChecker's interfaces but not its class. Once NonLazy
      // creates it, it can be reached only through those interfaces, including any Zenject
      // lifecycle interfaces it implements.
      Container.BindInterfacesTo<PlayerStuckChecker>().AsSingle().NonLazy();
    }

    private void InstallEnemy()
    {
      Container.DeclareSignal<EnemyActionDone>();
      Container.DeclareSignal<EnemyCreate>();
      Container.DeclareSignal<EnemyDestroy>();
      Container.DeclareSignal<VehicleArrivedToPoint>();
      Container.DeclareSignal<VehicleDestroy>();
      Container.DeclareSignal<VehiclePause>();
      Container.DeclareSignal<VehicleManagement>();
      Container.DeclareSignal<GetPickable>();
      Container.DeclareSignal<DoPickup>();
      Container.DeclareSignal<PutInPlayer>();
      Container.DeclareSignal<PutInBelt>();
      
      Container.BindInterfacesAndSelfTo<EnemyFabric>().AsSingle();
      Container.BindInterfacesAndSelfTo<StaticENSManager>().AsSingle();
      // Both spawn managers are NonLazy, so they exist from startup without any consumer.
      // EnemyFabric and StaticENSManager are created only when something first injects them.
      Container.BindInterfacesAndSelfTo<EnemySpawingManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<VehiclesSpawingManager>().AsSingle().NonLazy();
    }

    private void InstallIslands()
    {
      // IslandsViewManager is the only NonLazy entry among the island services; the generator,
      // fabric, window managers and spawners are created on demand.
      Container.BindInterfacesAndSelfTo<IslandsViewManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<IslandsGenerator>().AsSingle();
      Container.BindInterfacesAndSelfTo<IslandsFabric>().AsSingle();
      Container.BindInterfacesAndSelfTo<IslandCheckConditions>().AsSingle();
      Container.BindInterfacesAndSelfTo<NoBoatWindowManager>().AsSingle();
      // A nested Transitions type needs its own binding; binding the outer manager does not
      // register it. That is why each manager that has one appears as a pair of lines throughout
      // this installer.
      Container.BindInterfacesAndSelfTo<NoBoatWindowManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<RequestManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<SwimToIslandWindowManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<MarkerInstaller>().AsSingle();
      Container.BindInterfacesAndSelfTo<SpawingObjectsManagerForIsland>().AsSingle();
      Container.BindInterfacesAndSelfTo<SpawningResOnIslandManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<BackToRaftPopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<EnemySpawingManagerForIsland>().AsSingle();
      Container.BindInterfacesAndSelfTo<NeedWaterFoodWindowManager>().AsSingle();
      // Declared after the island bindings. Declarations are registered before resolution like any
      // other binding, so their position inside the group has no effect.
      Container.DeclareSignal<SpawningResOnIslandManager.PickaxeHit>();
    }

    private void InstallSignals()
    {
      // SignalManager is bound to its own class only. Its interfaces are not exposed, so Zenject
      // will not drive it as IInitializable, ITickable or IDisposable even if it implements them.
      Container.Bind<SignalManager>().AsSingle();
      Container.DeclareSignal<OnBack>();
      Container.DeclareSignal<OnBackFull>();
      Container.DeclareSignal<OnInterfaceInitialized>();
      Container.DeclareSignal<AddMessage>();
      Container.DeclareSignal<Die>();
      Container.DeclareSignal<Damage>();
      Container.DeclareSignal<EffectDamage>();
      Container.DeclareSignal<DamageOnZombieRaft>();
      Container.DeclareSignal<DamageWithPosition>();
      Container.DeclareSignal<AddItem>();
      Container.DeclareSignal<AddItemInsensibly>();
      Container.DeclareSignal<AddItemAndEvent>();
      Container.DeclareSignal<RemoveItem>();
      Container.DeclareSignal<AddItemGroup>();
      Container.DeclareSignal<AddBufferedItem>();
      Container.DeclareSignal<AddPurchasedItems>();
      // Spelled out with its namespace, so the declared type stays Survival.Signals.Consume
      // whatever other Consume types the many imported namespaces bring in.
      Container.DeclareSignal<Survival.Signals.Consume>();
      Container.DeclareSignal<HideBeltBar>();
      Container.DeclareSignal<ItemCrafted>();
      Container.DeclareSignal<ResourceCollected>();
      Container.DeclareSignal<Swimming>();
      Container.DeclareSignal<OpenStation>();
      Container.DeclareSignal<OpenDropContainer>();
      Container.DeclareSignal<AddExpirience>();
      Container.DeclareSignal<RecipeSelect>();
      Container.DeclareSignal<RecipeStudyInProgress>();
      Container.DeclareSignal<CraftBuilding>();
      Container.DeclareSignal<StationRecipeSelect>();
      Container.DeclareSignal<StationRecipeReset>();
      Container.DeclareSignal<ScreenStateChange>();
      Container.DeclareSignal<BackpackClose>();
      Container.DeclareSignal<ResetBuilding>();
      Container.DeclareSignal<EventMessage>();
      Container.DeclareSignal<InventoryNext>();
      Container.DeclareSignal<LockInput>();
      
      Container.DeclareSignal<QuestAwake>();
      Container.DeclareSignal<QuestStart>();
      Container.DeclareSignal<QuestFinish>();
      Container.DeclareSignal<QuestDone>();
      Container.DeclareSignal<QuestChange>();
      Container.DeclareSignal<QuestStepStart>();
      
      Container.DeclareSignal<ListenMarker>();
      Container.DeclareSignal<UnlistenMarker>();
      
      Container.DeclareSignal<TutorialStepDone>();
      Container.DeclareSignal<TutorialDone>();
      Container.DeclareSignal<TutorialQuestStart>();
      Container.DeclareSignal<StoriesSignals.StoryStart>();
      // StoriesSignals.Story is bound as a single service with its interfaces, unlike StoryStart
      // just above, which is only declared as a signal.
      Container.BindInterfacesAndSelfTo<StoriesSignals.Story>().AsSingle();
      
      Container.DeclareSignal<AddSpecialItem>();
      Container.DeclareSignal<RemoveSpecialItem>();
      
      Container.DeclareSignal<ScreenMessage>();
      Container.DeclareSignal<AddItemMessage>();
      Container.DeclareSignal<ShowStatus>();
      Container.DeclareSignal<HideStatus>();
      Container.DeclareSignal<ShowMessage>();
      Container.DeclareSignal<HideMessage>();
      Container.DeclareSignal<TimeHideMessage>();
      Container.DeclareSignal<LowStatusSignal>();
      
      Container.DeclareSignal<CollectItems>();
      Container.DeclareSignal<PlayerLookAt>();
      Container.DeclareSignal<FindConstructionPlace>();
      Container.DeclareSignal<TestSpawnPickable>();
      Container.DeclareSignal<TestAdvSwitch>();
      Container.DeclareSignal<RenewSpawnFloatingItems>();
      Container.DeclareSignal<AutoMove>();
      // AutoMoveController sits among the signals next to the AutoMove declaration and is NonLazy,
      // so it exists from startup whether or not anything injects it.
      Container.BindInterfacesAndSelfTo<AutoMoveController>().AsSingle().NonLazy();

      Container.DeclareSignal<PlayerOnIsland>();
      Container.DeclareSignal<BuildingsChange>();
      Container.DeclareSignal<PressButton>();
      
      Container.DeclareSignal<LongrangeHit>();
    }

    private void InstallHelpers()
    {
      Container.BindInterfacesAndSelfTo<AddItemAfterSetNewInterface>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<InterstitialController>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<StepableManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<GameSettings>().AsSingle().NonLazy();
      // FromComponentInHierarchy looks up an existing component in the scene instead of creating
      // one. The scene must contain a UIHudController and a UIHudInterface, or resolving them
      // fails.
      Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
      Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
      Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
      Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
      Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
      Container.BindInterfacesAndSelfTo<PickableSpawner>().AsSingle();
      Container.BindInterfacesAndSelfTo<PickablesManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<FloatingItemsManager>().AsSingle().NonLazy();
      // AudioPlayer is also taken from the scene hierarchy, so the scene needs such a component
      // before anything injects it.
      Container.Bind<AudioPlayer>().FromComponentInHierarchy().AsSingle();
      Container.BindInterfacesAndSelfTo<RaftManager>().AsSingle();
      // A Settings object is built here from _startQuest, and WithArguments passes it to
      // TutorialManager's constructor. TutorialManager therefore receives whatever quest name the
      // Inspector held when this line ran.
      Container.BindInterfacesAndSelfTo<TutorialManager>().AsSingle().WithArguments(new TutorialManager.Settings(_startQuest));
      Container.BindInterfacesAndSelfTo<RegionQuestLineManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<WorldTimeManager>().AsSingle();

      // The helper gets a fresh GameObject created during installation in the active scene, not a
      // prefab or a scene object. Each run of InstallBindings therefore creates one more
      // UnityHelper object.
      var unityHelper = new GameObject("UnityHelper");
      var unityHelperInst = unityHelper.AddComponent<UnityHelper>();
      // FromInstance hands out the component created just above instead of letting Zenject
      // construct or search for one, so every consumer of UnityHelper receives that same object.
      Container.Bind<UnityHelper>().FromInstance(unityHelperInst).AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<QuestTextMessage>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<DamageManager>().AsSingle().NonLazy();
    }

    private void InstallInventory()
    {
      Container.BindInterfacesAndSelfTo<Caster>().AsSingle();
      Container.BindInterfacesAndSelfTo<HelperRaycastForPickRes>().AsSingle();
      // Each Bind<IActivity> adds another provider for one contract, so consumers must take a
      // collection such as List<IActivity>. Asking for a single IActivity fails once several
      // bindings exist. These activities have no self binding, so they can be reached only as
      // IActivity.
      Container.Bind<IActivity>().To<Weapon>().AsSingle();
      Container.Bind<IActivity>().To<Bow>().AsSingle();
      Container.Bind<IActivity>().To<Hook>().AsSingle();
      Container.Bind<IActivity>().To<Axe>().AsSingle();
      // Build is bound with BindInterfacesAndSelfTo rather than Bind<IActivity>. It can be
      // injected by class and under every interface it implements, and it joins the IActivity
      // collection only if it implements that interface.
      Container.BindInterfacesAndSelfTo<Build>().AsSingle();
      Container.Bind<IActivity>().To<Fishing>().AsSingle();
      Container.Bind<IActivity>().To<PickWithPickaxe>().AsSingle();
      Container.Bind<IActivity>().To<PickWithAxe>().AsSingle();
      Container.Bind<IActivity>().To<PickWithEmptyHands>().AsSingle();
      Container.Bind<IActivity>().To<Pickup>().AsSingle();
      Container.Bind<IActivity>().To<Island>().AsSingle();
      Container.Bind<IActivity>().To<Station>().AsSingle();
      Container.Bind<IActivity>().To<PickupContainer>().AsSingle();
      // ActivityController and SelectionManager are created on demand. The activity bindings above
      // are already registered by then, whatever their order in this method.
      Container.BindInterfacesAndSelfTo<ActivityController>().AsSingle();
      Container.BindInterfacesAndSelfTo<SelectionManager>().AsSingle();
    }

    private void InstallPlayer()
    {
      Container.BindInterfacesAndSelfTo<LevelUpManager>().AsSingle();
    }

    private void InstallGui()
    {
      // Calling InstallUi before InstallUx orders only the registrations; neither group builds
      // anything until resolution.
      InstallUi();
      InstallUx();
    }

    private void InstallUi()
    {
      Container.BindInterfacesAndSelfTo<UiPointer>().AsSingle();
      Container.BindInterfacesAndSelfTo<HudPanelManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<HudControlsManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<HudControlsManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<HudDamageManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<HudBeltManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<HudFishingBobber>().AsSingle();
      // Movement, ArmsDrawer and BuilderPreview are found in the scene hierarchy rather than
      // created, so each must already exist in the scene.
      Container.Bind<Movement>().FromComponentInHierarchy().AsSingle();
      Container.Bind<ArmsDrawer>().FromComponentInHierarchy().AsSingle();
      Container.Bind<BuilderPreview>().FromComponentInHierarchy().AsSingle();
      Container.BindInterfacesAndSelfTo<Coordinates>().AsSingle();
      Container.BindInterfacesAndSelfTo<HorizontalPlane>().AsSingle();
      Container.BindInterfacesAndSelfTo<Building>().AsSingle();
      Container.BindInterfacesAndSelfTo<Builder>().AsSingle();
      Container.BindInterfacesAndSelfTo<BuilderPreviewManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<PreviewFactory>().AsSingle();

      // BuilderHelper is the only NonLazy binding in the UI group. It is created at startup, while
      // the other builder services here are created when first requested.
      Container.BindInterfacesAndSelfTo<BuilderHelper>().AsSingle().NonLazy();
    }

    private void InstallUx()
    {
      Container.BindInterfacesAndSelfTo<HealthManager>().AsSingle();
      // The health, low-status, pause and later window managers are each followed by a binding for
      // their Transitions type, which the manager's own line does not cover.
      Container.BindInterfacesAndSelfTo<HealthManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<LowStatusManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<LowStatusManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<StatusSignals>().AsSingle();
      Container.BindInterfacesAndSelfTo<TextMessageSignals>().AsSingle();

      Container.BindInterfacesAndSelfTo<PlayerStatus>().AsSingle();

      Container.BindInterfacesAndSelfTo<PauseManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<PauseManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<ExitFromGameManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<CraftingManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<CraftingStudiedManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<CraftUpgradableManager>().AsSingle();
      // BackpackManager is NonLazy but its Transitions partner is not, so the partner is created
      // only when something requests it.
      Container.BindInterfacesAndSelfTo<BackpackManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<BackpackManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<NeedMoreProcessesManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<NeedMoreProcessesManager2>().AsSingle();
      Container.BindInterfacesAndSelfTo<NeedMoreProcessesManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<BuyMoreManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<BankManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<QuestsManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<SpecialOfferManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<SpecialOfferManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<SpecialOfferStarter>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<SpecialOfferStarter.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<SpecialOfferIconManager>().AsSingle();
      
      Container.BindInterfacesAndSelfTo<NewYearWindowManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<NewYearWindowManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<NewYearInfoWindowManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<SandboxWindowManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<TimeOffersManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<TimeOfferIconPanelManager>().AsSingle();
      
      Container.BindInterfacesAndSelfTo<InventoryInfoManagerNEW>().AsSingle();
      Container.BindInterfacesAndSelfTo<InventoryInfoManagerNEW.Transitions>().AsSingle();
      
      // Three classes share the IBackpack contract in this installer: this DropContainerManager,
      // DropContainerManagerClosed and LongUnlockManager. None is bound by its own class, so they
      // are reachable only through a collection of IBackpack, and a single IBackpack injection
      // fails.
      Container.Bind<IBackpack>().To<Survival.Windows.Panels.DropContainerManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<Survival.Windows.Panels.DropContainerManager.Transitions>().AsSingle();

      Container.Bind<IBackpack>().To<DropContainerManagerClosed>().AsSingle();
      Container.BindInterfacesAndSelfTo<DropContainerManagerClosed.Transitions>().AsSingle();

      Container.BindInterfacesAndSelfTo<DublonChestOpenManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<DublonChestOpenManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<ArmyBoxOpenManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<MainBoxOpenManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<MainBoxOpenManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<LotteryBoxWindowManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<LotteryBoxWindowManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<MainBoxPrizeOpenManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<DublonChestOpenController>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<DublonChestOpenController.Transitions>().AsSingle();

      Container.Bind<IBackpack>().To<LongUnlockManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<LongUnlockManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<LongUnlockDonePopupManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<DragInventoryManagerExtendable>().AsSingle();
      Container.BindInterfacesAndSelfTo<DragInventoryManagerExtendable.Transitions>().AsSingle();
      
      Container.BindInterfacesAndSelfTo<ChestManagerExtendable>().AsSingle();
      Container.BindInterfacesAndSelfTo<ChestManagerExtendable.Transitions>().AsSingle();


      Container.BindInterfacesAndSelfTo<ManufactureManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ManufactureManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<StationBonfireManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<StationBonfireManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<ChristmasManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ChristmasManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<FabricManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<CollectorManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<RecipesManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<RecipesUpgradableManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<CraftRecipesStudiedManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<CraftInfoManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<CraftInfoManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<CraftStudiedInfoManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<CraftStudiedInfoManager.Transitions>().AsSingle();

      Container.BindInterfacesAndSelfTo<ThirstHungerAlertManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<HpAlertManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<HpAlertManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<AlertPopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<VideoUnavailablePopup>().AsSingle();
      
      Container.BindInterfacesAndSelfTo<ScoreItemsForGameOver>().AsSingle();
      Container.BindInterfacesAndSelfTo<RatingRaftManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<GoToStatusStoragePopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<GoToStatusStoragePopupManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<BuildStatusStoragePopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<BuildStatusStoragePopupManager.Transitions>().AsSingle();

      Container.BindInterfacesAndSelfTo<YesNoPopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<HintStatusManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ConstructionUpgradePopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ItemsPurchasePopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ItemsPurchaseWithVideoManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ItemsPurchaseWithVideoManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<NewYearItemPurchaseManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<VideoForDublonsManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<SpeedUpPopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<UpgradeForDublonsManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<PurchaseDonePopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ChangeNamePopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<AlertAttentionPopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<BackpackInfoManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<NotEnoughSpacePopupManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<NotEnoughSpacePopupManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<ExtendStoragePopupManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<DoubleRewardManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<DoubleRewardManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<NoAdvManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<NoAdvManager.Transitions>().AsSingle();

      Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<RegularIAPsManager.Transitions>().AsSingle();

      Container.BindInterfacesAndSelfTo<ModernShopManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ModernShopManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<PurchasePopupManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<RedMarkerForModernShopManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<ShopInCraftManager>().AsSingle();


      Container.BindInterfacesAndSelfTo<SuperboxManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<SuperboxManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<BackpackExtender>().AsSingle();
      Container.BindInterfacesAndSelfTo<MailManager>().AsSingle();

      
      Container.BindInterfacesAndSelfTo<QuestsNewManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<QuestsNewManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<NewHudQuestManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<NewHudQuestManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<QuestStarter>().AsSingle();

      Container.BindInterfacesAndSelfTo<NewGameManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<EffectPanelManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<StationManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<StationManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<StationUpgradableManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<StationUpgradableManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<StatusStorageManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<StatusStorageManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<VideoOrDublonsPopupManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<UpgradeStationManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<UpgradeStationManager.Transitions>().AsSingle();

      // This type differs from the Survival.Windows.Panels.DropContainerManager bound earlier
      // under IBackpack. Both namespaces are imported, so the full names are needed to tell the
      // two classes apart.
      Container.BindInterfacesAndSelfTo<DropContainers01.DropContainerManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<DropContainers01.DropContainerManager.Transitions>().AsSingle();

      Container.BindInterfacesAndSelfTo<HudQuestManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<QuestSignals>().AsSingle();
      // The Dialogs namespace is not among the usings, so the StartDialog signal and the
      // DialogSignals service are written with their full names.
      Container.DeclareSignal<Dialogs.Signals.StartDialog>();
      Container.Bind<Dialogs.Signals.DialogSignals>().AsSingle();
      Container.BindInterfacesAndSelfTo<ExpirienceManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ExpirienceManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<ProcessesManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<ProcessesManager.Transitions>().AsSingle();

      Container.BindInterfacesAndSelfTo<DeathController>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<SaveGameManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<MovementController>().AsSingle();
      Container.BindInterfacesAndSelfTo<PlayerStatusManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<Consumator>().AsSingle();
      Container.BindInterfacesAndSelfTo<CraftingQueue>().AsSingle();

      Container.BindInterfacesAndSelfTo<ResourcesManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<QuestManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<QuestManager.Transitions>().AsSingle();

      Container.BindInterfacesAndSelfTo<EventQuestStarter>().AsSingle().NonLazy();

      // Binds the quest string only for UITutorialView, so other classes that inject a string do
      // not receive it. The field's value when this line runs is what UITutorialView gets.
      Container.BindInstance(_startQuest).WhenInjectedInto<UITutorialView>();

      Container.BindInterfacesAndSelfTo<StopTrainingManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<StopTrainingManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<StoryManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<StoryManager.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<StorieWindowManager>().AsSingle();

      Container.BindInterfacesAndSelfTo<ConsoleManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<InventoryObserver>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<InventoryObserver.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<HudMarkerManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<HealthBarManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<MapEventsManager>().AsSingle().NonLazy();

      // Camera.main is read once, here. The binding is limited to HealthBarManager and holds only
      // the camera found at install time; a camera tagged later is not picked up.
      Container.BindInstance(Camera.main).WhenInjectedInto<HealthBarManager>();
      Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
      Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
      Container.BindInterfacesAndSelfTo<RedMarkManager>().AsSingle();
      Container.BindInterfacesAndSelfTo<Player3dManager>().AsSingle();
      // Player3dView is looked up in the scene rather than created, while Player3dManager above is
      // constructed by the container.
      Container.Bind<Player3dView>().FromComponentInHierarchy().AsSingle();
      Container.BindInterfacesAndSelfTo<DaysManager>().AsSingle().NonLazy();
      Container.BindInterfacesAndSelfTo<ArmorDamage>().AsSingle().NonLazy();
    }

    /// <summary>
    /// Pairs a window manager type with a CodePoint&lt;T&gt;. The constraint ensures that T can
    /// stand in for IWindowManager in the binding below.
    /// </summary>
    private void EnterTo<T>() where T : IWindowManager
    {
      // This conditional binding gives CodePoint<T> an IWindowManager resolved as T. Any other
      // class that injects IWindowManager is unaffected by it.
      Container
        .Bind<IWindowManager>().To<T>()
        .WhenInjectedInto<CodePoint<T>>();

      // NonLazy makes the CodePoint exist at startup even though nothing else injects it. Its
      // interfaces are bound too, so Zenject drives it through any lifecycle interfaces it
      // implements.
      Container
        .BindInterfacesAndSelfTo<CodePoint<T>>()
        .AsSingle()
        .NonLazy();
    }

    /// <summary>
    /// Unity sends OnApplicationQuit to components before the application quits, and in the editor
    /// also when play mode stops. This component passes it on to the static OnQuit listeners.
    /// </summary>
    private void OnApplicationQuit()
    {
      OnQuit.Invoke();
    }

    /// <summary>
    /// ContextMenu adds a "Clear" entry to this component's Inspector menu in the Unity editor.
    /// </summary>
    [ContextMenu("Clear")]
    private void ClearPrefs()
    {
      // Deletes every PlayerPrefs key the application has stored, not only keys written by this
      // scene.
      PlayerPrefs.DeleteAll();
      // Writes the cleared preferences to storage right away, so the deletion persists even if the
      // editor or player later exits abnormally.
      PlayerPrefs.Save();
    }
  }
}
