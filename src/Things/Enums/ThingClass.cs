/*
 * Item categories, including wearable slots; None, the first value, is what a new Item starts
 * with.
 */
namespace Things.Enums
{
    public enum ThingClass
    {
        None,
        Food,
        Water,
        Consumable,
        Tools,
        Weapon,
        LongrangedWeapon,
        Build,
        Region,
        Hat,
        Cape,
        Pants,
        Boots
    }
}
