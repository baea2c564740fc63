/*
 * Declares the click and hide signals and registers six concrete description handlers. Each is
 * bound as BaseDescriptionManager only for injection into DescriptionManager, whose constructor
 * therefore receives all six as one list. DescriptionManager is a non-lazy singleton, so it is
 * built at startup and subscribes to both signals at once.
 */
using InteractableDescription.Abstracts;
using InteractableDescription.Managers;
using InteractableDescription.Signals;
using Zenject;

namespace InteractableDescription.Installer
{
    public class DescriptionInstaller : MonoInstaller<DescriptionInstaller>
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<DescriptionClick>();
            Container.DeclareSignal<DescriptionHide>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<LinkDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<QuestDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<ObjectDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<ItemDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<ItemFindDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<FoodDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.BindInterfacesAndSelfTo<DescriptionManager>().AsSingle().NonLazy();
            Container.Bind<Repair.RepairManager>().AsSingle();
        }
        
        /// <summary>
        /// Binds T as cached in the requesting container and resolves it. Zenject therefore builds
        /// each handler with its own constructor dependencies, and later resolves of T return the
        /// same instance.
        /// </summary>
        private static BaseDescriptionManager GetBase<T>(InjectContext context) where T : BaseDescriptionManager
        {
            context.Container.Bind<T>().AsCached();
            return context.Container.Resolve<T>();
        }
    }
}
