/*
 * Empty base class of PickResource; it adds no members.
 */
namespace Survival.Activities
{
    public class PickWithItem
    {
    }
}
