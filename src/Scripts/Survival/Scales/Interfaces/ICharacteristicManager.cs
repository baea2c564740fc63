/*
 * Creates, loads and saves characteristics, and changes or returns one by uid.
 */
namespace Survival.Scales.Interfaces
{
    public interface ICharacteristicManager
    {
        void New();
        void Load();
        void Save();
        void Change(string uid, ChangesData data);
        ICharacteristic GetCharacteristic(string uid);
    }
}
