/*
 * Zenject signal that carries no values.
 */
using Zenject;

namespace Statistics.Signals
{
    public class StatisticsChange : Signal<StatisticsChange>
    {
    }
}
