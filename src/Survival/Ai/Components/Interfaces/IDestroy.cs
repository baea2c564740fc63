/*
 * A contract for objects that can be told to destroy themselves.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IDestroy
    {
        void Destroy();
    }
}
