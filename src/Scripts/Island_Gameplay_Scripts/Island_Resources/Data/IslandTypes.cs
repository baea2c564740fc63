/*
 * Five island kinds; Otmel comes first and so is the default value.
 */
namespace Survival.Islands.Data
{
    public enum IslandTypes
    {
        Otmel,
        Small,
        Medium,
        Big,
        Bunker
    }
}
