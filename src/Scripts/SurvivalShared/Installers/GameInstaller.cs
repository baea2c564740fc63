/*
 * Registers the gameplay scene's dependencies in a Zenject container: inventory containers,
 * scene-wide managers, signals and prefab-backed services. Three Settings objects describe the
 * belt, backpack and equipment storages. Every inventory binding hands them to one shared
 * ContainersFactory, fetched through GetContainersFactory, to build what each consumer needs: a
 * cell, a stack, a combined stack, a multi-cell or a storage. Most inventory bindings are limited
 * to one consumer type, sometimes also to an id, so different classes receive differently composed
 * containers over the same storage settings.
 */
using System.Collections.Generic;
using Acme.Utils;
using Garmerix;
using Containers;
using Containers.Controllers;
using static Containers.Models.Storage;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.ModernShop.ShopInCraft;
using DefaultNamespace.RatingRaft;
using DefaultNamespace.Survival.GameOver;
using DG.Tweening;
using DropContainers01.Resource;
using InteractionObjects;
using Other;
using Spreadsheets.Stepables;
using Survival.Activities;
using Survival.Controllers;
using Survival.GameOver;
using Survival.MapEvents;
using Survival.Views;
using Survival.Windows;
using Survival.Windows.Panels;
using Things;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Scene installer. The three serialized prefabs must be assigned in the inspector, because
    /// they are instantiated while the container starts.
    /// </summary>
    public class GameInstaller : MonoInstaller
    {
        [SerializeField] private GameTimer _timer;
        [SerializeField] private AdvertiseSplash _splash;
        [SerializeField] private global::Other.Loading _loading;

        public const int BELT_SIZE = 5;

        public override void InstallBindings()
        {
            // These three Settings instances are captured by every lambda below, so each factory
            // call for the backpack, for example, receives this one object (size 15, resizable).
            var belt = new Settings
            {
                Size = BELT_SIZE,
                Uid = "Belt",
                Resizable = false
            };
            var backpack = new Settings
            {
                Size = 15,
                Uid = "Backpack",
                Resizable = true
            };
            var equipment = new Settings
            {
                Size = 4,
                Uid = "Equipment",
                Resizable = false
            };


            // These targeted bindings set no lifetime, so Zenject calls the method again for each
            // injection into the named consumer instead of caching one result.
            Container.Bind<CellContainer>()
                .FromMethod(c => GetContainersFactory(c).Cell(belt))
                .WhenInjectedInto<HudBeltManager>();

            Container.Bind<IStorage>().FromMethod(c => GetContainersFactory(c).Container(backpack))
                .WhenInjectedInto<UIBackpackView>();

            // The id limits this binding to members marked with the matching Inject id.
            // InventoryObserver gets a backpack-only stack under "Backpack" and a
            // belt-plus-backpack stack under "Belt".
            Container.Bind<StackContainer>().WithId("Backpack")
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<InventoryObserver>();

            Container.Bind<StackContainer>().WithId("Belt")
                .FromMethod(с => GetContainersFactory(с).SuperStack(belt, backpack))
                .WhenInjectedInto<InventoryObserver>();

            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<SpecialOfferManager>();

            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<StationBonfireManager>();

            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<StationUpgradableManager>();

            // The backpack settings come first here, as for most combined stacks. CraftingQueue
            // and the "Belt" id of InventoryObserver pass the belt first, so keep each order as it
            // is when editing.
            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).SuperStack(backpack, belt))
                .WhenInjectedInto<RedMarkManager>();
                
            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).SuperStack(backpack, belt))
                .WhenInjectedInto<Consumator>();
                
            Container.Bind<StackContainer>()
            .FromMethod(с => GetContainersFactory(с).SuperStack(backpack, belt))
            .WhenInjectedInto<InteractionManager>();
            
            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).SuperStack(backpack, belt))
                .WhenInjectedInto<CraftStudiedInfoManager>();
            
            Container.Bind<StackContainer>()
                .FromMethod(context => GetContainersFactory(context).SuperStack(belt, backpack))
                .WhenInjectedInto<CraftingQueue>();
            
            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).SuperStack(backpack, belt))
                .WhenInjectedInto<ScoreItemsForGameOver>();

            // Weapon receives the belt alone by id and LongrangeWeapon the backpack alone, while
            // PickWithItem receives both as separate ids.
            Container.Bind<StackContainer>().WithId("Belt")
                .FromMethod(с => GetContainersFactory(с).Stack(belt))
                .WhenInjectedInto<Weapon>();

            Container.Bind<StackContainer>().WithId("Backpack")
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<LongrangeWeapon>();
                
            Container.Bind<StackContainer>().WithId("Backpack")
                .FromMethod(с => GetContainersFactory(с).Stack(backpack))
                .WhenInjectedInto<PickWithItem>();

            Container.Bind<StackContainer>().WithId("Belt")
                .FromMethod(с => GetContainersFactory(с).Stack(belt))
                .WhenInjectedInto<PickWithItem>();

            Container.Bind<StackContainer>()
                .FromMethod(с => GetContainersFactory(с).Stack(belt))
                .WhenInjectedInto<NewGameManager>();

            // This binding has no target and is AsSingle, so the factory is called once and the
            // same combined backpack-then-belt stack serves every StackContainer request this
            // binding matches.
            Container.Bind<StackContainer>()
                .FromMethod(context => GetContainersFactory(context).SuperStack(backpack, belt))
                .AsSingle();

            // A single multi-cell view spanning backpack, belt and equipment, in that order,
            // created once and reused.
            Container.Bind<CellContainer>()
                .FromMethod(context => GetContainersFactory(context).MultyCell(backpack, belt, equipment))
                .AsSingle();

            // Id-only storage bindings with no target and no lifetime. Any class that injects
            // IStorage with id "backpack", "belt" or "equipment" gets a fresh factory call for
            // that storage.
            Container.Bind<IStorage>()
                .WithId("backpack")
                .FromMethod(context => GetContainersFactory(context).Container(backpack));

            Container.Bind<IStorage>()
                .WithId("belt")
                .FromMethod(context => GetContainersFactory(context).Container(belt));

            Container.Bind<IStorage>()
                .WithId("equipment")
                .FromMethod(context => GetContainersFactory(context).Container(equipment));

            // The factory is a single instance, so every binding above shares it.
            // BindInterfacesAndSelfTo also exposes it under each interface it implements.
            Container.BindInterfacesAndSelfTo<ContainersFactory>().AsSingle();

            // NonLazy creates these managers when the container starts, even if nothing injects
            // them.
            Container.BindInterfacesAndSelfTo<PlayerManager>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<MapEventsManager>().AsSingle().NonLazy();


            // Declares the signal types that can be fired and subscribed through this scene's
            // container.
            Container.DeclareSignal<Acme.Gui.Signals.Pause>();
            Container.DeclareSignal<Acme.Gui.Signals.PauseSettings>();
            Container.DeclareSignal<Acme.Gui.Signals.SharkAttacked>();
            Container.DeclareSignal<OnPickupDropContainer>();
            Container.DeclareSignal<RemoveDropContainer>();
            Container.DeclareSignal<DestroyDropContainer>();
            Container.DeclareSignal<ConstructionCreate>();
            Container.DeclareSignal<ConstructionDestroy>();
            Container.DeclareSignal<EndGameTimer>();
            
            // The serialized prefab is instantiated as a new copy, and its component is bound as
            // one eagerly created instance. The splash and loading bindings below follow the same
            // pattern.
            Container.BindInterfacesAndSelfTo<GameTimer>().FromComponentInNewPrefab(_timer).AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<AdvertiseSplash>().FromComponentInNewPrefab(_splash).AsSingle().NonLazy();
            
            Container.BindInterfacesAndSelfTo<global::Other.Loading>().FromComponentInNewPrefab(_loading).AsSingle()
                .NonLazy();
            
            Container.BindInterfacesAndSelfTo<AnalyticsRaft>().AsSingle().NonLazy();
			
            // These two have no NonLazy, so they are created only when first injected.
            Container.BindInterfacesAndSelfTo<PushManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<LocalPushAndroidProvider>().AsSingle();
        }

        /// <summary>
        /// Fetches the factory from the requesting context's container when a binding resolves.
        /// Because of this, the bindings above can be declared before the factory binding itself.
        /// </summary>
        private static ContainersFactory GetContainersFactory(InjectContext context)
        {
            return context.Container.Resolve<ContainersFactory>();
        }
    }
}
