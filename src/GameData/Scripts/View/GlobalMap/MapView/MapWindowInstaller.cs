/*
 * Zenject installer for the global map. It binds the map managers and signal holders as
 * singletons, and it creates MapCloser at install time through NonLazy. The map window and island
 * generator are built from prefabs. Window views are registered through factories: each prefab is
 * bound only into its factory, and the type is resolved from that factory as a single instance.
 * The ScriptableObject databases are bound as instances, and the swim start and end signals are
 * declared.
 */
using System;
using Acme.Gui;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.GlobalMap.MapView.PopWindows;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView
{
    public class MapWindowInstaller : MonoInstaller
    {
        [Header("Окна")] 
        [SerializeField] private MapWindowView01 _view;
        [SerializeField] private MapComplexView _interfaceView;
        [SerializeField] MapPanelView01 _mapPanel;
        /// <summary>
        /// Not serialized: it is filled during install from the UIMapMover component on the map
        /// panel prefab.
        /// </summary>
        private MapWindowInterface.UIMapMover _ray;
        [SerializeField] private MapIslandGenerator _mapGenerator;
        [SerializeField] private AnchorSwimWindow _anchorSwimWindow;

        [Header("Базы данных")]
        [SerializeField] private AnchorsTrip _anchorsTrip;
        [SerializeField] private IslandsSystem _islandsSystem;
        [SerializeField] private AnchorRequired _anchorRequired;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<MapWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapComplexManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapPanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapPanelManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<GlobalMapManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<JourneyManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegionsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RadarManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnchorSwimManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<TripManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerPositionManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AvailablePlacesManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<GlobalMapSignals>() .AsSingle();
            Container.BindInterfacesAndSelfTo<MapCloser>().AsSingle().NonLazy();
            
            // Each of these views is instantiated once from its prefab, and the component on the
            // new instance is injected.
            Container.BindInterfacesAndSelfTo<MapWindowView01>().FromComponentInNewPrefab(_view).AsSingle();
            Container.BindInterfacesAndSelfTo<MapIslandGenerator>().FromComponentInNewPrefab(_mapGenerator).AsSingle();
            
            BindControllWindow(_interfaceView);
            BindControllWindow(_mapPanel);
            // GetComponent works on the deactivated prefab, so the mover is read after
            // BindControllWindow(_mapPanel) and registered the same way.
            _ray = _mapPanel.GetComponent<MapWindowInterface.UIMapMover>();
            BindControllWindow(_ray);

            BindInterfaceWindow(_anchorSwimWindow);

          
            Container.BindInstance(_anchorsTrip);
            Container.BindInstance(_islandsSystem);
            Container.BindInstance(_anchorRequired);
            
            InstallSignals();
        }

        private void InstallSignals()
        {
            // Both swim signals must be declared here before any binding can subscribe to them or
            // fire them.
            Container.DeclareSignal<GlobalMapSignals.StartSwimSingal>();
            Container.DeclareSignal<GlobalMapSignals.EndSwimSignal>();

        }
        
    /// <summary>
    /// Same two-step binding as BindControllWindow, but it goes through UiInterfaceFactory. The raw
    /// prefab is visible only to that factory, and everyone else gets the single instance that the
    /// factory produces.
    /// </summary>
    private void BindInterfaceWindow<T>(T prefab) where T : UnityEngine.Object
        {
            if (prefab is MonoBehaviour)
            {
    #pragma warning disable 0252
                //preventing unity to call Awake and Start for the uninitialized prefab:
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }

            Container.Bind<T>()
                .FromMethod (x => prefab)
                .WhenInjectedInto<UiInterfaceFactory<T>>();
            Container.Bind<T>()
                .FromFactory<UiInterfaceFactory<T>>().AsSingle();
        }

        /// <summary>
        /// The prefab is deactivated before it is bound, and the raw prefab is injected only into
        /// UiControllerFactory&lt;T&gt;. Other consumers of T receive the single instance that the
        /// factory creates.
        /// </summary>
        private void BindControllWindow<T>(T prefab) where T : UnityEngine.Object
        {
            if (prefab is MonoBehaviour)
            {
                //preventing unity to call Awake and Start for the uninitialized prefab:
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }

            Container.Bind<T>()
                .FromMethod (x => prefab)
                .WhenInjectedInto<UiControllerFactory<T>>();
            Container.Bind<T>()
                .FromFactory<UiControllerFactory<T>>().AsSingle();
        }
    }
}
