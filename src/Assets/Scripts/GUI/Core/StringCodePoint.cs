/*
 * On injection, opens window T and passes it a string value through its Open method.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Zenject;

namespace Acme.Gui
{
    public class StringCodePoint<T> where T : IWindowManager, IOpen<string>
    {
        [Inject]
        private void Enter(WindowsController windowManager, string value = "Bycicle")
        {
            windowManager.Window<T, string>().Fire(value);
        }
    }
}
