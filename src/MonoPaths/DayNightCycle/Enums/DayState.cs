/*
 * Day phase: None, Day or Night.
 */
namespace Other.Enums
{
    public enum DayState
    {
        None,
        Day,
        Night
    }
}
