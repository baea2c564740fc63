/*
 * Zenject signal that passes one Item to each of its listeners.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
    public class Consume : Signal<Item, Consume>
    {
    }
}
