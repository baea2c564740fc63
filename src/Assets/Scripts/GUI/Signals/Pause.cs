/*
 * Bool signal that NavigationStack fires true when a window opens above the base and false when
 * back.
 */
using Zenject;

namespace Acme.Gui.Signals
{
    public class Pause : Signal<bool, Pause>
    {
    }
}
