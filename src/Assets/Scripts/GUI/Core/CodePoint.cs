/*
 * Opens window T as soon as Zenject injects this object, by firing a fresh open signal.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Zenject;

namespace Acme.Gui
{
    public class CodePoint<T> where T : IWindowManager
    {
        [Inject]
        private void Enter(WindowsController windowManager)
        {
            windowManager.Window<T>().Fire();
        }
    }
}
