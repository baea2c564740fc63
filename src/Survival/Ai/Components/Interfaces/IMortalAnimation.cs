/*
 * Hit and death animation triggers, which AnimatorManager implements.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IMortalAnimation
    {
        void GetHit();
        void Die();
    }
}
