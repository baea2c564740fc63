/*
 * Resource picking with the "Axe" tool, which must be in the belt container injected under id
 * "Belt".
 */
using Containers.Controllers;
using Survival.Drawers;
using Survival.Islands.ResOnIsland;
using Zenject;

namespace Survival.Activities
{
    public class PickWithAxe : PickResource
    {
        public PickWithAxe(HelperRaycastForPickRes helper, ArmsDrawer arms, SpawningResOnIslandManager.PickaxeHit pickaxeHit, [Inject(Id = "Belt")] StackContainer belt)
            : base("Axe", helper, arms, pickaxeHit, belt)
        {
        }
    }
}
