/*
 * Binds the item and location-event assets and a single AnalyticsManager into the container.
 */
using Acme.Analytics;
using Survival.MapEvents;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Installers
{
    public class PackagesInstaller : MonoInstaller
    {
        [SerializeField] private Items _items;
        [SerializeField] private LocationEventsSetting _locationEvents;

        public override void InstallBindings()
        {
            // Items.Inject runs before the asset is bound, so it has run before anything receives
            // the asset.
            _items.Inject();
            Container.BindInstance(_items);
            Container.BindInstance(_locationEvents);
            Container.Bind<AnalyticsManager>().AsSingle();
        }
    }
}
