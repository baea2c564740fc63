/*
 * A single attack animation trigger, which AnimatorManager implements.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IAttackAnimation
    {
        void Attack();
    }
}
