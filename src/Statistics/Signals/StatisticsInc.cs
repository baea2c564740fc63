/*
 * Signal naming a key; StatisticsManager adds 1 to it.
 */
using Zenject;

namespace Statistics.Signals
{
    public class StatisticsInc : Signal<string, StatisticsInc>
    {
    }
}
