/*
 * Something on the global map that counts its visits and can be visited, returning a bool.
 */
namespace Survival.GlobalMap.Data.Interfaces
{
    public interface IVisit
    {
        int VisitCount { get; }
        bool Visit();
    }
}
