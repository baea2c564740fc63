/*
 * Zenject installer that binds the settings asset, MockDataService as the single IDataService, and
 * one AbTestManager.
 */
#region using directives

using UnityEngine;
using Zenject;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.AbTest.Model;

#endregion

namespace Acme.AbTest.Installer
{
    public class AbTestInstaller : MonoInstaller
    {
        [SerializeField] private AbTestSetting _setting;

        public override void InstallBindings()
        {
            Container.BindInstance(_setting);
            Container.Bind<IDataService>().To<MockDataService>().AsSingle();
            // NonLazy builds the manager when the container starts, so its group is chosen and
            // saved before anything asks for it.
            Container.BindInterfacesAndSelfTo<AbTestManager>().AsSingle().NonLazy();
        }
    }
}
