/*
 * Defines an activity tagged with a ThingUse that can act, optionally on an item.
 */
using Things.Enums;
using Things.Models;

namespace Survival.Interfaces
{
    public interface IActivity
    {
        ThingUse Type { get; }

        void Act(Item item = null);
        bool IsUse();
        void Disable();
    }
}
