/*
 * Zenject installer that binds ShowFreeCoinsManager and its Transitions as singletons under their
 * interfaces and their own types. It also declares the Set and Hide signals that the manager's
 * constructor listens to.
 */
using Survival.Windows.Panels;
using Zenject;

namespace Survival.ShowFreeCoins
{
    public class ShowFreeCoinsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager.Transitions>().AsSingle();

            Container.DeclareSignal<ShowFreeCoinsManager.Set>();
            Container.DeclareSignal<ShowFreeCoinsManager.Hide>();
        }
    }
}
