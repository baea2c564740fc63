/*
 * Enum with a single member, signal, which is also its default value.
 */
namespace Survival.Scales.DataBase
{
    public enum EndType
    {
        signal
    }
}
