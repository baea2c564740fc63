/*
 * Zenject signal that carries a single bool value to its listeners.
 */
using Zenject;

namespace Acme.Gui.Signals
{
    public class PauseSettings : Signal<bool, PauseSettings>
    {
    }
}
