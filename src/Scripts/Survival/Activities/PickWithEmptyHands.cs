/*
 * Resource picking with tool "None": no belt check, and the hit fires at once without the arms
 * animation.
 */
using Containers.Controllers;
using Survival.Drawers;
using Survival.Islands.ResOnIsland;
using Zenject;

namespace Survival.Activities
{
    public class PickWithEmptyHands : PickResource
    {
        public PickWithEmptyHands(HelperRaycastForPickRes helper, ArmsDrawer arms, SpawningResOnIslandManager.PickaxeHit pickaxeHit, [Inject(Id = "Belt")] StackContainer belt)
            : base("None", helper, arms, pickaxeHit, belt)
        {
        }
    }
}
