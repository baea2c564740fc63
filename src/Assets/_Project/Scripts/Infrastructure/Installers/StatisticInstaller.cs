/*
 * Registers the statistics plumbing: a single SignalManager, five statistics signal types declared
 * so they can be fired and subscribed, an eagerly created StatisticsManager bound with its
 * interfaces, and a lazily created ObserverManager.
 */
using Observer;
using Statistics;
using Statistics.Signals;
using UnityEngine;
using Zenject;

namespace Installers
{
    public class StatisticInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<SignalManager>().AsSingle();

            Container.DeclareSignal<StatisticsInc>();
            Container.DeclareSignal<StatisticsAdd>();
            Container.DeclareSignal<StatisticEvent>();
            Container.DeclareSignal<StatisticsChange>();
            Container.DeclareSignal<StatisticsHappened>();
            Container.BindInterfacesAndSelfTo<StatisticsManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ObserverManager>().AsSingle();
        }
    }
}
