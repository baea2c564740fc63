/*
 * Binds a window prefab so that its factory receives the prefab, while everything else receives a
 * single instance built by that factory.
 */
using Zenject;
using UnityEngine;

namespace Installers
{
    public static class WindowBindings
    {
        public static void BindWindow<T, TFactory>(DiContainer container, T prefab)
            where T : Object where TFactory : IFactory<T>
        {
            // A MonoBehaviour prefab has its game object deactivated first.
            if (prefab is MonoBehaviour behaviour)
                behaviour.gameObject.SetActive(false);

            // This binding applies only inside TFactory, so the factory receives the prefab
            // itself.
            container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<TFactory>();
            // All other consumers share the one instance that the factory returns.
            container.Bind<T>().FromFactory<TFactory>().AsSingle();
        }
    }
}
