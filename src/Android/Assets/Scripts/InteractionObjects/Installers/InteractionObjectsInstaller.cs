/*
 * Zenject installer for interaction objects. It declares the two signals that interaction
 * components use to report actions and to be enabled by Uid, and binds the item windows. It also
 * registers the managers and their transitions as singletons and exposes the serialized model
 * asset to the container.
 */
using InteractionObjects.Windows.InteractionWithItems;
using InteractionObjects.Windows.Managers;
using Installers;
using UnityEngine;
using Zenject;
using UIInteractionWithItem = InteractionObjects.Windows.InteractionWithItems.UIInteractionWithItem;
using NoHaveItemManager = DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem.NoHaveItemManager;
using NoHaveItemView = DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem.NoHaveItemView;

namespace InteractionObjects
{
    public class InteractionObjectsInstaller : BaseMonoInstaller
    {
        /// <summary>
        /// Carries the reporting component together with the action it reports, so listeners know
        /// which object acted.
        /// </summary>
        public class InteractionSignal : Signal<InteractionObjectComponent, Model.InteractionAction, InteractionSignal> { }
        /// <summary>
        /// Carries a Uid; components waiting to be enabled compare it with their own.
        /// </summary>
        public class InteractionEnable : Signal<string, InteractionEnable> { }

        [SerializeField] private Model.InteractionObjectsModel _intObjectsModel;
        
        [Header("Windows"), SerializeField]
        private UIInteractionWithItem _uiInteractionWithItems;
        
        [SerializeField] 
        private NoHaveItemView _noHaveItemView;
        
        protected override void InstallSignals()
        {
            Container.DeclareSignal<InteractionSignal>();
            Container.DeclareSignal<InteractionEnable>();
        }
        
        protected override void InstallWindows()
        {  
            BindInterfaceWindow(_uiInteractionWithItems);
            BindInterfaceWindow(_noHaveItemView);
        }
        
        protected override void InstallManagers()
        {
            // Both managers bind to the same IBackpack contract, so Zenject can hand them out
            // together only through a collection injection such as List<IBackpack>.
            Container.Bind<Survival.IBackpack>().To<SomebodyGiveYouItemManager>().AsSingle();
            Container.Bind<Survival.IBackpack>().To<UnknownContainerManager>().AsSingle();
            // NonLazy creates this manager when the container is built instead of on first
            // request.
            Container.BindInterfacesAndSelfTo<InteractionManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InteractionManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<InteractionWithItemsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InteractionWithItemsManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoHaveItemManager>().AsSingle();
        }

        protected override void InstallOthers()
        {
            // Makes the scene-assigned model asset injectable by its concrete type.
            Container.BindInstance(_intObjectsModel);
        }
    }
}
