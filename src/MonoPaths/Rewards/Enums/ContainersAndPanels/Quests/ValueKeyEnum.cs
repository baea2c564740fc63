/*
 * Aggregation modes for a quest value: total, average, count or last.
 */
namespace Quests.Enums
{
    public enum ValueKeyEnum
    {
        Total,
        Average,
        Count,
        Last
    }

}
