/*
 * Named integer range used both as a state definition and as the base of CharacteristicScale,
 * which is why Min and Max have protected setters.
 */
using Survival.Scales.Interfaces;

namespace Survival.Scales.Characteristics
{
    /// <summary>
    /// содержит данные о диапозоне
    /// </summary>
    public class Interval : IMinMax
    {

        public Interval(string name, int min, int max)
        {
            Min = min;
            Max = max;
            Name = name;
        }

        public string Name { get; private set; }

        public int Max { get; protected set; }

        public int Min { get; protected set; }
    }
}
