/*
 * Empty interface; implementing it adds no members.
 */
namespace Survival.Map
{
    public interface IMap
    {
    }
}
