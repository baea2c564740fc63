/*
 * Exposes whether something is alive through a read-only flag.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IAlive
    {
        bool Alive { get; }
    }
}
