/*
 * Drives a started game through its HUD to check the backpack window. The first test hooks a
 * barrel and sees its loot on the belt. It then opens the backpack window and drags a belt cell
 * into the backpack. The second test buys backpack levels with dublons: one purchase goes through
 * and the next is refused for lack of coins. Each test runs inside a TempDataPath and reads
 * storages back from the game's container by id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Containers;
using Dublons.Signals;
using Host;
using Save.Models;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Windows.Panels;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;

namespace Game.Tests.Inventory
{
    public class BackpackTests
    {
        /// <summary>
        /// Renders every cell in order as "Uid:Quantity", or "-" when empty, so positions matter:
        /// "Hook:1,Thatch:2,Fish:1,-,-" is a five-cell storage whose last two cells are empty.
        /// </summary>
        private static string Cells(IStorage storage) =>
            string.Join(",", storage.Cells.Select(c => c.Thing == null ? "-" : c.Thing.Uid.Uid + ":" + c.Quantity));

        [Fact]
        public void AHookedBarrelGoesOnTheBeltWhichTheBackpackWindowShowsAndWhoseCellIsDraggedIntoTheBackpack()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();
                var belt = container.ResolveId<IStorage>("belt");
                var backpack = container.ResolveId<IStorage>("backpack");
                var barrel = PickupsTests.HookABarrel();
                // The barrel's catch is already on the belt, and the hooked barrel object has been
                // deactivated.
                Assert.Equal("Hook:1,Thatch:2,Fish:1,-,-", Cells(belt));
                Assert.False(barrel.gameObject.activeSelf);

                Click(Object.FindObjectOfType<Survival.Views.UIView.UIHudControlsPanel>(), "_backpackButton");
                GameHost.Run(0.1f);
                Assert.True(Object.FindObjectOfType<UIBackpackView>().gameObject.activeInHierarchy);
                var inventory = Display(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory");
                var beltCells = Display(Object.FindObjectOfType<UIInventoryInfoPanelNEW>(), "_itemsLeft");
                // Before any purchase the backpack display has 15 active cells; one bought level
                // raises this to 20.
                Assert.Equal(15, inventory.Count(c => c.gameObject.activeInHierarchy));

                // Cell 1 holds Thatch:2. Dragging it onto the backpack's first cell empties that
                // belt slot in place, and Fish stays at index 2 instead of shifting left.
                Drag(beltCells[1], inventory[0]);
                Assert.Equal("Hook:1,-,Fish:1,-,-", Cells(belt));
                Assert.Equal("Thatch:2", Cells(backpack).Split(',')[0]);
            }
        }

        [Fact]
        public void TheBackpackGrowsToItsNextLevelForItsCostInDublonsAndNotWithoutThem()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();
                Shop.ShopTests.TakeFreeDublons(4); // 12 dublons: the first level's 10
                var backpack = container.ResolveId<IStorage>("backpack");
                Click(Object.FindObjectOfType<Survival.Views.UIView.UIHudControlsPanel>(), "_backpackButton");
                GameHost.Run(0.1f);
                var panel = Object.FindObjectOfType<UIInventoryPanelExtendable>();

                Click(panel, "_buy");
                GameHost.Run(0.1f);
                Assert.Equal(20, backpack.Cells.Length);
                // 12 dublons minus the first level's 10 leaves 2.
                Assert.Equal(2, container.Resolve<PlayerManager>().GetPlayerJson().Dublon);

                // the next level's 20 dublons are not there
                Click(panel, "_buy");
                // The second level costs 20 dublons and only 2 are held, so the click changes
                // nothing: the size stays 20 and the balance stays 2.
                GameHost.Run(0.1f);
                Assert.Equal(20, backpack.Cells.Length);
                Assert.Equal(2, container.Resolve<PlayerManager>().GetPlayerJson().Dublon);
                // The panel's active cells follow the storage size, so it still shows 20.
                Assert.Equal(20, Display(panel, "_inventory").Count(c => c.gameObject.activeInHierarchy));
            }
        }
    }
}
