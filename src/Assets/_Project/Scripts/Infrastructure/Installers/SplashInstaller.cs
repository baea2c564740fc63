/*
 * Sets up the splash container. The signal and window hooks stay empty, SubscriptionManager is
 * created eagerly with its interfaces, and the Inspector-assigned Hints is bound and initialized
 * at once. A context-menu command wipes and saves PlayerPrefs.
 */
using Survival.Hints;
using UnityEngine;
using Zenject;

namespace Installers
{
    public class SplashInstaller : BaseMonoInstaller
    {
        [SerializeField] private Hints _hints = null;

        protected override void InstallSignals()
        {
            
        }

        protected override void InstallWindows()
        {
            
        }

        protected override void InstallManagers()
        {
            Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle().NonLazy();
        }

        protected override void InstallOthers()
        {
            Container.BindInstance(_hints).AsSingle();
            _hints.Initialize();
        }
        
        [ContextMenu("Clear")]
        private void ClearPrefs()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }
}
