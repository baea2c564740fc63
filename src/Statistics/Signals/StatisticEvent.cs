/*
 * Signal with a key and its local entry, fired by StatisticsManager for listened keys.
 */
using Statistics.Models;
using Zenject;

namespace Statistics.Signals
{
    public class StatisticEvent : Signal<string, StatisticEntry, StatisticEvent>
    {
    }
}
