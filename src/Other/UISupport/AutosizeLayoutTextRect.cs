/*
 * Adds nothing to AutosizeTextRect; it only gives it a separate type.
 */
namespace Other.UISupport
{
    public class AutosizeLayoutTextRect : AutosizeTextRect
    {
    }
}
