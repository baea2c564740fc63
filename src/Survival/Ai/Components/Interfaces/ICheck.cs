/*
 * A contract for one parameterless check that returns a boolean.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface ICheck
    {
        bool Check();
    }
}
