/*
 * Six effect kinds, each a plain enum value with no behaviour attached here.
 */
namespace Survival.Scales.DataBase
{
    public enum EffectType
    {
        increment,
        add,
        up,
        down,
        minLimit,
        maxLimit
    }
}
