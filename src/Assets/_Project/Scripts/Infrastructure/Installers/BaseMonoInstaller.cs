/*
 * Splits Zenject installation into four abstract steps run in a fixed order, and offers helpers
 * that bind a window prefab through one of two factory kinds.
 */
using Acme.Gui;
using UnityEngine;
using Zenject;

namespace Installers
{
    public abstract class BaseMonoInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // Signals are installed first and the others follow, so bindings made in later steps
            // can refer to the signals declared before them.
            InstallSignals();
            InstallWindows();
            InstallManagers();
            InstallOthers();
        }

        protected abstract void InstallSignals();

        protected abstract void InstallWindows();

        protected abstract void InstallManagers();

        protected abstract void InstallOthers();

        /// <summary>
        /// The two helpers differ only in the factory type passed to WindowBindings.
        /// </summary>
        protected void BindInterfaceWindow<T>(T prefab) where T : Object
        {
            WindowBindings.BindWindow<T, UiInterfaceFactory<T>>(Container, prefab);
        }

        protected void BindControllWindow<T>(T prefab) where T : Object
        {
            WindowBindings.BindWindow<T, UiControllerFactory<T>>(Container, prefab);
        }
    }
}
