/*
 * Zenject installer for the map scene. InstallBindings first registers the main screen window
 * manager, its window and its side panel. It then declares the back and advertising-test signals
 * and binds a long list of helper and manager types as shared singletons. Last, it creates a
 * CodePoint for MainScreenWindowManager2 at startup. The window objects set in the inspector reach
 * other classes only as the single instance UiInterfaceFactory builds from each one. Types marked
 * NonLazy are built when the container starts, so their constructors and interface hooks run
 * without anyone requesting them.
 */
using Acme;
using Survival;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Helpers;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.ModernShop.Other;
using DefaultNamespace.ModernShop.ShopInCraft;
using DefaultNamespace.RatingRaft;
using Installers;
using MainScreen;
using Plugins.Extensions.CrossPromoModule.CrossPromoWindow;
using Markers;
using Other;
using Setting.Models;
using Spreadsheets.Stepables;
using Survival.Ai.Vehicles;
using Survival.Controllers;
using Survival.Map;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Survival.Scales.Statuses;
using Survival.Views;
using Survival.Views.HintStatus;
using Survival.Weapon;
using Survival.Widgets;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.Playables;
using Zenject;
using Survival.Ux;
using Survival.Signals;

namespace Installers
{
    /// <summary>
    /// Takes two serialized window objects from the inspector, and both go through
    /// BindInterfaceWindow, which switches them off while bindings are installed.
    /// </summary>
    public class MapInstaller : MonoInstaller
    {
        #region Inspector

        /// <summary>
        /// The object assigned here is the source UiInterfaceFactory uses to build the one
        /// MainScreenWindow2 the container hands out.
        /// </summary>
        [SerializeField] 
        private MainScreenWindow2 _mainScreenWindow;
        
        /// <summary>
        /// Handled the same way, producing the one SidePanel the container hands out.
        /// </summary>
        [SerializeField] 
        private SidePanel _sidePanel;
        
        #endregion
        
        /// <summary>
        /// Zenject resolves bindings after InstallBindings returns, so the order of these calls
        /// does not change what gets injected. EnterTo still needs the MainScreenWindowManager2
        /// binding that InstallMainScreen adds.
        /// </summary>
        public override void InstallBindings()
        {
            InstallMainScreen();
            InstallSignals();
            InstallHelpers();
            // Makes MainScreenWindowManager2 the IWindowManager of a CodePoint that is created
            // eagerly.
            EnterTo<MainScreenWindowManager2>();
        }
        
        private void InstallMainScreen()
        {
            // BindInterfacesAndSelfTo registers the type under itself and every interface it
            // implements, so Zenject also drives it through lifecycle interfaces such as
            // IInitializable when it has them. AsSingle keeps one shared instance.
            Container.BindInterfacesAndSelfTo<MainScreenWindowManager2>().AsSingle();
            // The nested Transitions type gets its own singleton, separate from the manager
            // instance; the same pattern repeats for the other Transitions bindings below.
            Container.BindInterfacesAndSelfTo<MainScreenWindowManager2.Transitions>().AsSingle();
            BindInterfaceWindow(_mainScreenWindow);
            BindInterfaceWindow(_sidePanel);
            Container.Bind<SidePanelManager>().AsSingle();
            // FromComponentInHierarchy looks up an existing component among the scene objects
            // instead of creating one.
            Container.Bind<MyVideoPlayer>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesAndSelfTo<PrivacyUpdateManager>().AsSingle();
        }
        
        private void InstallSignals()
        {
            Container.Bind<SignalManager>().AsSingle();
            // These DeclareSignal calls register the signal types so they can be fired and
            // subscribed to through Zenject's signal system.
            Container.DeclareSignal<OnBack>();
            Container.DeclareSignal<OnBackFull>();
            Container.DeclareSignal<TestAdvSwitch>();
        }
        
        private void InstallHelpers()
        {
            // UIHudInterface and UIHudController are taken from components already in the scene,
            // not constructed.
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
            // NonLazy makes the container build GameSettings at startup even if nothing injects
            // it; the same holds for the other NonLazy bindings below.
            Container.BindInterfacesAndSelfTo<GameSettings>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<BankManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularIAPsManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ModernShopManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ModernShopManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<PurchasePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RedMarkerForModernShopManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SuperboxManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SuperboxManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<HintStatusManager>().AsSingle();
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesAndSelfTo<ShopInCraftManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BackpackExtender>().AsSingle();
            Container.BindInterfacesAndSelfTo<MailManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StepableManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldTimeManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ExitFromGameManagerForMap>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertAttentionPopupManager>().AsSingle();
        }

        private void InstallGui()
        {
            InstallUx();
            InstallLocations();
            InstallCrossPromo();   
        }

        private void InstallCrossPromo()
        {
            Container.BindInterfacesAndSelfTo<CrossPromoWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CrossPromoWindowStarter>().AsSingle();
            Container.BindInterfacesAndSelfTo<CrossPromoWindowStarter.Transitions>().AsSingle();
        }

        private void InstallUx()
        {
            Container.Bind<ICharacteristicManager>().To<CharacteristicsManagerMock>().AsSingle();
            Container.BindInterfacesAndSelfTo<PauseManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PauseManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<HealthManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HealthManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<PurchaseDonePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerStatus>().AsSingle();
            Container.BindInterfacesAndSelfTo<UpdatesAnnounceManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventPanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventPanelManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<YesNoPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnnounceManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AnnounceManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<InventoryObserver>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InventoryObserver.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<NotEnoughSpacePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NotEnoughSpacePopupManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<DragInventoryManagerExtendable>().AsSingle();
            Container.BindInterfacesAndSelfTo<DragInventoryManagerExtendable.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<VideoUnavailablePopup>().AsSingle();
            Container.BindInterfacesAndSelfTo<RatingRaftManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ItemFindOnMapPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoAdvManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoAdvManager.Transitions>().AsSingle();
            Container.Bind<PlayableDirector>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesAndSelfTo<HintStatusManager>().AsSingle();
            Container.Bind<MapPanView>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesAndSelfTo<MapPanController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MarkerManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<LocationFactory>().AsSingle();
        }

        /// <summary>
        /// Each controller is bound under a string id, so a consumer selects one with an injection
        /// id such as "Temple" rather than by type alone.
        /// </summary>
        private void InstallLocations()
        {
            Container.Bind<ILocation>().WithId("Islands").To<IslandsLocationController>().AsSingle();
            Container.Bind<ILocation>().WithId("Temple").To<TempleLocationController>().AsSingle();
            Container.Bind<ILocation>().WithId("BoatIsland").To<BoatLocationController>().AsSingle();
            Container.Bind<ILocation>().WithId("House").To<HouseLocationController>().AsSingle();
            Container.Bind<ILocation>().WithId("Raft").To<RaftLocationController>().AsSingle();
        }
        
        /// <summary>
        /// The IWindowManager binding is conditional, so only CodePoint&lt;T&gt; receives T through
        /// that interface. NonLazy then builds CodePoint&lt;T&gt; at startup without any consumer
        /// asking for it. For example, EnterTo&lt;MainScreenWindowManager2&gt;() yields one
        /// CodePoint&lt;MainScreenWindowManager2&gt; whose injected IWindowManager is a
        /// MainScreenWindowManager2.
        /// </summary>
        private void EnterTo<T>() where T : Acme.Gui.Interfaces.IWindowManager
        {
            Container.Bind<Acme.Gui.Interfaces.IWindowManager>().To<T>().WhenInjectedInto<CodePoint<T>>();
            Container.BindInterfacesAndSelfTo<CodePoint<T>>().AsSingle().NonLazy();
        }
        
        /// <summary>
        /// Other classes receive the T that UiInterfaceFactory&lt;T&gt; builds from this object,
        /// not the object itself. A MonoBehaviour is switched off first, because an inactive
        /// GameObject stays hidden and Unity copies of an inactive object start inactive too. Other
        /// object types skip that step.
        /// </summary>
        protected void BindInterfaceWindow<T>(T prefab) where T : UnityEngine.Object
        {
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }
            
            // The raw object is visible only to UiInterfaceFactory<T>; without this condition, the
            // two T bindings would clash for every other consumer.
            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiInterfaceFactory<T>>();
            // Every other consumer gets the factory's result, created once and shared because of
            // AsSingle.
            Container.Bind<T>().FromFactory<UiInterfaceFactory<T>>().AsSingle();
        }

        /// <summary>
        /// ContextMenu adds a Clear entry to this component's inspector menu in the Unity editor.
        /// It deletes every PlayerPrefs key and writes that state to disk at once.
        /// </summary>
        [ContextMenu("Clear")]
        private void ClearPrefs()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }   
    }
}
