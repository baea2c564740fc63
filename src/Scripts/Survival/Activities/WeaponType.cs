/*
 * Two weapon kinds, Melee and LongRange; Melee is the default value.
 */
namespace Survival.Activities
{
    public enum WeaponType
    {
        Melee,
        LongRange
    }
}
