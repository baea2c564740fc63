/*
 * Registers photo-mode services with Zenject. The managers are bound as single instances, and the
 * camera manager and file helper are found in the scene hierarchy. The two serialized window
 * prefabs are bound through factories: each prefab is deactivated, the raw prefab is visible only
 * to its factory, and everyone else asking for the window type gets the single object the factory
 * produces.
 */
using System;
using Acme.Gui;
using Survival.PhotoMode.Camera01;
using Survival.PhotoMode.Helper;
using Survival.PhotoMode.View;
using UnityEngine;
using Zenject;

namespace Survival.PhotoMode.Installers
{
    public class PhotoModeInstaller : MonoInstaller
    {
        [SerializeField] private UIPhotoModeView _modeView;
        [SerializeField] private TwoButtonView _twoButtonView;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<PhotoModeManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PhotoModeManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<TwoButtonManager>().AsSingle();
            Container.Bind<CameraManager>().FromComponentInHierarchy().AsSingle();
            Container.Bind<FileTexture>().FromComponentInHierarchy().AsSingle();

            BindInterfaceWindow(_modeView);
            BindInterfaceWindow(_twoButtonView);
        }

        private void BindInterfaceWindow<T>(T prefab)
            where T : UnityEngine.Object
        {
            // Deactivating the prefab first means any instance made from it starts inactive.
            if (prefab is MonoBehaviour)
                (prefab as MonoBehaviour).gameObject.SetActive(false);

            // The raw prefab binding applies only when injecting into the factory. This keeps it
            // from clashing with the factory-produced binding on the next line.
            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiInterfaceFactory<T>>();
            Container.Bind<T>().FromFactory<UiInterfaceFactory<T>>().AsSingle();
        }

        /// <summary>
        /// Uses the same pattern as BindInterfaceWindow, but the prefab goes to UiControllerFactory
        /// instead.
        /// </summary>
        private void BindControllWindow<T>(T prefab)
            where T : UnityEngine.Object
        {
            if (prefab is MonoBehaviour)
                (prefab as MonoBehaviour).gameObject.SetActive(false);

            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiControllerFactory<T>>();
            Container.Bind<T>().FromFactory<UiControllerFactory<T>>().AsSingle();
        }
    }
}
