/*
 * Unbounded characteristic: Min and Max both return Value, and there are no states. Change adds
 * data.Value whatever the effect type, so goal and limit effects act as plain increments.
 */
using Survival.Scales.Interfaces;
using System;

namespace Survival.Scales.Characteristics
{
    [Serializable]
    public class CharacteristicValue : ICharacteristic, IMinMax
    {
        public CharacteristicValue(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public int Max
        {
            get { return Value; }
        }

        public int Min
        {
            get { return Value; }
        }

        public int Value { get; private set; }

        public Interval CurrentState
        {
            get { return null; }
        }

        private void IncValue(int increment)
        {
            Value += increment;
        }

        public void Change(ChangesData data)
        {
            IncValue(data.Value);
        }
    }
}
