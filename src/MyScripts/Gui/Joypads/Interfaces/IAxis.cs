/*
 * Single float axis, read through Value and written through Set.
 */
namespace Acme.Joys.Interfaces
{
    public interface IAxis
    {
        float Value { get; }

        void Set(float value);
    }
}
