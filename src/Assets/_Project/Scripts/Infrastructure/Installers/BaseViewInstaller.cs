/*
 * A ScriptableObject installer that offers the same two window-binding helpers as
 * BaseMonoInstaller.
 */
using Acme.Gui;
using UnityEngine;
using Zenject;

namespace Installers
{
    public abstract class BaseViewInstaller : ScriptableObjectInstaller
    {
        protected void BindInterfaceWindow<T>(T prefab) where T : Object
        {
            // Same as BindControllWindow, except with UiInterfaceFactory.
            WindowBindings.BindWindow<T, UiInterfaceFactory<T>>(Container, prefab);
        }

        protected void BindControllWindow<T>(T prefab) where T : Object
        {
            WindowBindings.BindWindow<T, UiControllerFactory<T>>(Container, prefab);
        }
    }
}
