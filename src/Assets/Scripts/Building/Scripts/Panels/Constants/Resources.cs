/*
 * An empty static class with no members.
 */
namespace Survival.Constants
{
    public static class Resources
    {
    }
}
