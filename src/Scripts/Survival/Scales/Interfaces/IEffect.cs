/*
 * Effect contract: a UidHead, a check against a signal name, and deactivation.
 */
namespace Survival.Scales.Interfaces
{
    public interface IEffect
    {
        string UidHead { get; }

        bool CheckToEnd(string signal);
        void Deactivate();
    }
}
