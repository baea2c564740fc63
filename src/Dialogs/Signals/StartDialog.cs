/*
 * A signal that carries a string when a dialog starts.
 */
using Zenject;

namespace Dialogs.Signals
{
    public class StartDialog : Signal<string, StartDialog> { }
}
