using Zenject;

namespace Acme.Timestamps.Signals
{
    /// <summary>
    /// A Zenject signal that carries a bool and a long.
    /// </summary>
    public class OnTimeFetched : Signal<bool, long, OnTimeFetched>
    {
    }
}
