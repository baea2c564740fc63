/*
 * Zenject signal that passes one bool to each of its listeners.
 */
using Zenject;

namespace Survival.Signals
{
    public class TestAdvSwitch : Signal<bool, TestAdvSwitch>
    {
    }
}
