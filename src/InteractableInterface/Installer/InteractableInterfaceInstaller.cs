/*
 * Declares the three interface signals and binds InteractableManager as one shared, non-lazy
 * instance. It is therefore built when the container starts and can listen to those signals from
 * then on.
 */
using Construct.Replace;
using InteractableInterface.Signals;
using Survival.Controllers;
using Survival.Signals;
using Zenject;

namespace InteractableInterface.Installer
{
    public class InteractableInterfaceInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<UpdateInterfaceTree>();
            Container.DeclareSignal<RegisterInteractable>();
            Container.DeclareSignal<UnregisterInteractable>();

            Container.BindInterfacesAndSelfTo<InteractableManager>().AsSingle().NonLazy();
        }
    }
}
