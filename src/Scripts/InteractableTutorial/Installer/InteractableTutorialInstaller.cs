/*
 * Declares the two tutorial signals and binds the managers as singletons. The tutorial manager is
 * non-lazy, so it is built at startup, and building it creates the step and analytics managers it
 * depends on.
 */
using InteractableTutorial.Signals;
using InteractableTutorial;
using Zenject;

namespace InteractableTutorial.Installer
{
    public class InteractableTutorialInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<RegisterTutorialStep>();
            Container.DeclareSignal<UnregisterTutorialStep>();
            Container.BindInterfacesAndSelfTo<InteractableTutorialStepManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InteractableTutorialAnalyticManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InteractableTutorialManager>().AsSingle().NonLazy();
            Container.BindInterfacesTo<InteractableInterface.ActionButtonHelper>().AsSingle().NonLazy();
        }
    }
}
