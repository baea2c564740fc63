/*
 * Binds the LocalPushManager.Settings value edited on this asset into the container as an
 * instance.
 */
using Push.Local;
using UnityEngine;
using Zenject;

namespace Installers
{
    [CreateAssetMenu(fileName = "LocalPushSettings", menuName = "LocalPush/Settings")]
    public class LocalPushSettingsInstaller : ScriptableObjectInstaller<LocalPushSettingsInstaller>
    {
        [SerializeField] private LocalPushManager.Settings _settings;
        
        public override void InstallBindings()
        {
            Container.BindInstance(_settings);
        }
    }
}
