/*
 * A pausable mover that accepts a destination point, initialized with its controller and speed.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IMover : INavigatorController, IPause
    {
        void Initialize(IMoveController controller, float speed);
    }
}
