/*
 * Extends IActivity with an icon, a priority, a check and a per-step call.
 */
namespace Survival.Interfaces
{
    public interface IActivityNonThing : IActivity
    {
        string Icon { get; }
        int Priority { get; }

        bool Check();
        void Step();
    }
}
