/*
 * A contract for taking a float amount of damage and returning a boolean result.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IDamage
    {
        bool Damage(float damage);
    }
}
