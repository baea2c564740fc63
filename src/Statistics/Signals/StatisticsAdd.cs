/*
 * Signal adding a value to a key; Fire(key) adds 1.
 */
using Zenject;

namespace Statistics.Signals
{
    public class StatisticsAdd : Signal<string, double, StatisticsAdd>
    {
        public void Fire(string key) => Fire(key, 1);
    }
}
