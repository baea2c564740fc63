/*
 * Lets an activity report its durability as a float value.
 */
namespace Survival.Interfaces
{
    public interface IActivityWithDurability
    {
        float GetDurability();
    }
}
