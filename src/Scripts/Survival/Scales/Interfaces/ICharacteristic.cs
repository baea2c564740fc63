/*
 * A named value with integer bounds, a current interval and ChangesData-driven updates.
 */
using Survival.Scales.Characteristics;

namespace Survival.Scales.Interfaces
{
    public interface ICharacteristic : IMinMax
    {
        int Value { get; }
        Interval CurrentState { get; }

        void Change(ChangesData data);
    }
}
