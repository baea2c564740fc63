/*
 * Zenject signal that passes a single string to each listener.
 */
using Zenject;

namespace Survival.Signals
{
    public class AddSpecialItem : Signal<string, AddSpecialItem>
    {
    }
}
