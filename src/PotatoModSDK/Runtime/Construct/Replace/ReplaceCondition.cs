/*
 * When a replacement applies: none, on init, on choose, or with no activity.
 */
namespace Construct.Replace
{
    public enum ReplaceCondition
    {
        None,
        Init,
        Choose,
        NoActivity,
    }
}
