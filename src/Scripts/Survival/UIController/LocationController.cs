/*
 * Declares LocationController, a class with no members, fields or behavior of its own.
 */
namespace Survival.UIController
{
    public class LocationController
    {
    }
}
