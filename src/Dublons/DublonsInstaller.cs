/*
 * Declares the dublon signals, and binds the balance and the manager as singles.
 */
using Acme.Interfaces;
using Dublons.Signals;
using Zenject;

namespace Dublons
{
    public class DublonsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<DublonSignals.Subtract>();
            Container.DeclareSignal<DublonSignals.DelayedSubtract>();
            Container.DeclareSignal<DublonSignals.Add>();
            Container.Bind<DublonSignals>().AsSingle();
            // The balance used by the manager comes from PlayerDublons.
            Container.Bind<ICurrencyAmount>().To<PlayerDublons>().AsSingle();
            // NonLazy creates the manager during installation, and its constructor subscribes to
            // the signals right away.
            Container.Bind<DublonsManager>().AsSingle().NonLazy();
        }
    }
}
