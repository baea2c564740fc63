/*
 * Wraps the StartDialog signal for injection.
 */
using Zenject;

namespace Dialogs.Signals
{
    public class DialogSignals
    {
        public readonly StartDialog Start;

        public DialogSignals(StartDialog start)
        {
            Start = start;
        }
    }
}
