/*
 * Binds the subscription manager and the money-giving manager with its transitions as singletons;
 * only the money manager is created eagerly at install time.
 */
using UnityEngine;
using Zenject;

public class SubscriptionInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<GiveMoneyManager>().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<GiveMoneyManager.Transitions>().AsSingle();
    }
}
