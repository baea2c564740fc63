/*
 * A name with integer minimum and maximum bounds.
 */
namespace Survival.Scales.Interfaces
{
    public interface IMinMax
    {
        string Name { get; }
        int Min { get; }
        int Max { get; }
    }
}
