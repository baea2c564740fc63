/*
 * Zenject signal that passes one float to each of its listeners.
 */
using Zenject;

namespace Survival.Signals
{
    public class TimeHideMessage : Signal<float, TimeHideMessage>
    {
    }
}
