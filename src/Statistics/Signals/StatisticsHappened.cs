/*
 * Signal with a key and its local total as an integer, fired by StatisticsManager after every
 * addition.
 */
using Zenject;

namespace Statistics.Signals
{
    public class StatisticsHappened : Signal<string, int, StatisticsHappened>
    {
    }
}
