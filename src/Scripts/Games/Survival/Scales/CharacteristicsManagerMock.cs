/*
 * Implements the characteristics manager with methods that do nothing; GetCharacteristic returns
 * null for every uid, so callers must handle null.
 */
using Survival.Scales.Interfaces;

namespace Survival.Scales
{
    public class CharacteristicsManagerMock : ICharacteristicManager
    {
        public void New()
        {
        }

        public void Load()
        {
        }

        public void Save()
        {
        }

        public void Change(string uid, ChangesData data)
        {
        }

        public ICharacteristic GetCharacteristic(string uid)
        {
            return null;
        }
    }
}
