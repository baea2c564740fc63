/*
 * Timestamp with a validity flag; Refresh has an overload taking a float delay.
 */
namespace Acme.Interfaces
{
    public interface ITimestamp
    {
        long Timestamp { get; }
        bool IsValid { get; }

        void Refresh();
        void Refresh(float delay);
    }
}
