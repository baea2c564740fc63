/*
 * Registers AdvertiseManager and AnalyticsController as single shared instances, and supplies
 * AdvertiseManager's int constructor argument from combined AutoPreload flags, scoped to that
 * class only.
 */
using Advertising;
using Advertising.Controllers;
using Advertising.Enums;
using Analytics;
using Zenject;

public class AdvertiseZenjectInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<AdvertiseManager>().AsSingle();
        Container.BindInstance<int>((int)(AutoPreload.Video | AutoPreload.Interstitial))
            .WhenInjectedInto<AdvertiseManager>();

        Container.BindInterfacesAndSelfTo<AnalyticsController>().AsSingle();
    }
}
