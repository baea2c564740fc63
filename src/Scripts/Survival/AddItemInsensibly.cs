/*
 * Zenject signal that passes a string and an int to listeners.
 */
using Zenject;

namespace Survival.Signals
{
    public class AddItemInsensibly : Signal<string, int, AddItemInsensibly>
    {
    }
}
