/*
 * Wires the game-over scene: UI helpers; shop, advertising and purchase managers; respawn,
 * statistics and health managers; and the signals they exchange. InstallBindings runs four steps.
 * The first three only register bindings. The last, EnterTo, binds a CodePoint for
 * StatisticsWindowManager that is built eagerly when the container starts and receives that
 * manager as its IWindowManager. Most managers are bound AsSingle with BindInterfacesAndSelfTo, so
 * one instance answers for the class and for each interface it implements.
 */
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Construct.Replace.Signals;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.ModernShop.Other;
using DefaultNamespace.ModernShop.ShopInCraft;
using DefaultNamespace.RatingRaft;
using DefaultNamespace.Survival.GameOver;
using Spreadsheets.Stepables;
using Survival.GameOver;
using Survival.Map;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Survival.Scales.Statuses;
using Survival.ShowFreeCoins;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace Installers
{
    public class GameOverInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // The order of these steps does not change resolution, which happens only after all
            // four have registered their bindings.
            InstallHelpers();
            InstallSignals();
            InstallManagers();
            EnterTo<StatisticsWindowManager>();
        }

        private void InstallSignals()
        {
            // SignalManager is one shared instance. The signals declared below are the types that
            // can be fired and subscribed within this container.
            Container.Bind<SignalManager>().AsSingle();
            Container.DeclareSignal<OnBack>();
            Container.DeclareSignal<OnBackFull>();
            Container.DeclareSignal<TestAdvSwitch>();
            Container.DeclareSignal<AddBufferedItem>();
            Container.DeclareSignal<AddPurchasedItems>();
            Container.DeclareSignal<AddItemGroup>();
            Container.DeclareSignal<Consume>();
            Container.DeclareSignal<ReplaceSignals.Reset>();
            Container.DeclareSignal<ReplaceSignals.Highlight>();
            Container.DeclareSignal<ShowFreeCoinsManager.Set>();
            Container.DeclareSignal<ShowFreeCoinsManager.Hide>();
            Container.DeclareSignal<BuildingsChange>();
            Container.DeclareSignal<ScreenStateChange>();
        }
        
        private void InstallHelpers()
        {
            // Both HUD components are looked up among objects already in the scene hierarchy, not
            // created, so they must exist there for resolution to succeed.
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();

            Container.BindInterfacesAndSelfTo<PurchaseDonePopupManager>().AsSingle();
            // StepableManager and RedMarkerForModernShopManager are NonLazy, so they exist from
            // container start. The other helpers here are created on first injection.
            Container.BindInterfacesAndSelfTo<StepableManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<BankManager>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
            // Each nested Transitions type gets its own single binding next to its manager. The
            // same pairing repeats for the shop, superbox, advertising, respawn, statistics,
            // health and free-coins managers.
            Container.BindInterfacesAndSelfTo<RegularIAPsManager.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<ModernShopManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ModernShopManager.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<PurchasePopupManager>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<RedMarkerForModernShopManager>().AsSingle().NonLazy();
            
            Container.BindInterfacesAndSelfTo<SuperboxManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SuperboxManager.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SuperboxReceivePrizeManager.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<ShopInCraftManager>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<BackpackExtender>().AsSingle();
            Container.BindInterfacesAndSelfTo<MailManager>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<AlertAttentionPopupManager>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<RatingRaftManager>().AsSingle();
        }

        private void InstallManagers()
        {
            // Any ICharacteristicManager request in this container gets the single
            // CharacteristicsManagerMock instance.
            Container.Bind<ICharacteristicManager>().To<CharacteristicsManagerMock>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<RespawnWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RespawnWindowManager.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<StatisticsWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StatisticsWindowManager.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<HealthManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HealthManager.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<PlayerStatus>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<YesNoPopupManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager.Transitions>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<Survival.Views.HintStatus.HintStatusManager>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<NoAdvManager>().AsSingle();
        }
        
        /// <summary>
        /// Declares the scene's entry window. IWindowManager resolves to T only when injected into
        /// CodePoint&lt;T&gt;, which is bound as a single instance and built eagerly. The
        /// constraint limits T to types implementing IWindowManager.
        /// </summary>
        private void EnterTo<T>() where T: IWindowManager
        {
            Container.Bind<IWindowManager>().To<T>().WhenInjectedInto<CodePoint<T>>();
            Container.BindInterfacesAndSelfTo<CodePoint<T>>().AsSingle().NonLazy();
        }
    }


}
