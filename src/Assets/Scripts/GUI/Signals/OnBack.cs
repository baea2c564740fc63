/*
 * Parameterless Zenject signal; WindowsController pops the top window when it fires.
 */
using Zenject;

namespace Acme.Gui.Signals
{
    public class OnBack : Signal<OnBack>
    {
    }
}
