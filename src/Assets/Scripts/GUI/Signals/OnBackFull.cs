/*
 * Zenject signal; WindowsController closes every window above the bottom one when it fires.
 */
using Zenject;

namespace Acme.Gui.Signals
{
    public class OnBackFull : Signal<OnBack>
    {
    }
}
