/*
 * Zenject installer that binds TimersManager as one instance under its own type and interfaces. It
 * also binds the serialized Timers asset as an instance, so the manager's constructor receives it.
 */
using UnityEngine;
using Zenject;

namespace Acme.Timer
{
    public class TimersInstaller : MonoInstaller
    {
        [SerializeField] private Timers _timers;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<TimersManager>().AsSingle();
            Container.BindInstance(_timers).AsSingle();
        }
    }
}
