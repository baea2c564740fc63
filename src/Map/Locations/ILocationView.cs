/*
 * Anything that exposes a string Uid for a location view.
 */
namespace Survival.Map
{
    public interface ILocationView
    {
        string Uid { get; }
    }
}
