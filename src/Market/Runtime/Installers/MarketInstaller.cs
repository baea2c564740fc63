/*
 * Binds the market's serialized databases, with their goods, market uid and subscription uid
 * lists, as instances. It also binds one shared store provider (BillingStoreProvider), one
 * validation provider and one market controller.
 */
using UnityEngine;
using Zenject;

namespace Acme.Market
{
    public class MarketInstaller : MonoInstaller
    {
        [SerializeField] private IAPsDataBase _iaps;
        [SerializeField] private ValidatorSettingsDataBase _validatorSettings;

        public override void InstallBindings()
        {
            Container.BindInstance(_iaps);
            Container.BindInstance(_iaps.GoodsList);
            Container.BindInstance(_iaps.MarketUids);
            Container.BindInstance(_iaps.SubscriptionUids);
            Container.BindInstance(_validatorSettings);
            // Every request for IStoreProvider gets this one BillingStoreProvider.
            Container.Bind<IStoreProvider>().To<BillingStoreProvider>().AsSingle();
            Container.Bind<IValidationProvider>().To<ValidationProvider>().AsSingle();
            Container.Bind<MarketController>().AsSingle();
        }
    }
}
