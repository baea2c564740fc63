/*
 * Something on the global map that reports whether it is open and can be unlocked.
 */
namespace Survival.GlobalMap.Data.Interfaces
{
    public interface IPlace
    {
        bool Open { get; }
        void Unlock();
    }
}
