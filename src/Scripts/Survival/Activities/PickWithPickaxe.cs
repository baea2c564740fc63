/*
 * Resource picking with the "Pickaxe" tool, which must be in the belt container injected under id
 * "Belt".
 */
using Containers.Controllers;
using Survival.Drawers;
using Survival.Islands.ResOnIsland;
using Zenject;

namespace Survival.Activities
{
    public class PickWithPickaxe : PickResource
    {
        public PickWithPickaxe(HelperRaycastForPickRes helper, ArmsDrawer arms, SpawningResOnIslandManager.PickaxeHit pickaxeHit, [Inject(Id = "Belt")] StackContainer belt)
            : base("Pickaxe", helper, arms, pickaxeHit, belt)
        {
        }
    }
}
