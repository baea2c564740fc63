/*
 * Zenject installer whose binding step only calls the static NativeAdvertise.Initialize and
 * registers no bindings.
 */
using UnityEngine;
using Zenject;

namespace Acme.NativeAdvertising.Installer
{
    public class NativeInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            NativeAdvertise.Initialize();
        }
    }
}
