/*
 * Zenject signal that passes two strings to each of its listeners.
 */
using Zenject;

namespace Survival.Signals
{
    public class AddMessage : Signal<string, string, AddMessage>
    {
    }
}
