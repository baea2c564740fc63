/*
 * How an item is used, kept in Item.Use; None is the default.
 */
namespace Things.Enums
{
    public enum ThingUse
    {
        None,
        NonThing,
        Consume,
        Weapon,
        LongrangeWeapon,
        Bow,
        Axe,
        Hook,
        MetalHook,
        FishingRod
    }
}
