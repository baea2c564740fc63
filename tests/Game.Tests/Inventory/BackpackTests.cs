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
        private static string Cells(IStorage storage) =>
            string.Join(",", storage.Cells.Select(c => c.Thing == null ? "-" : c.Thing.Uid.Uid + ":" + c.Quantity));

        [Fact]
        public void ItemsGoOnTheBeltThenTheBackpackWhoseWindowShowsBothAndTakesACellDraggedFromTheBelt()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                // the player's save that the new game writes (the player panel shows its name)
                container.Resolve<PlayerManager>().SaveData(new PlayerJson {Name = "Raft"});
                var belt = container.ResolveId<IStorage>("belt");
                var backpack = container.ResolveId<IStorage>("backpack");

                container.Resolve<AddItem>().Fire("Thatch", 25);
                Assert.Equal("Hook:1,Thatch:20,Thatch:5,-,-", Cells(belt)); // the hook: the start ingredients

                container.Resolve<HudControlsManager.Transitions>().Backpack.Fire("InventoryInfoNEW");
                GameHost.Run(0.1f);
                Assert.True(Object.FindObjectOfType<UIBackpackView>().gameObject.activeInHierarchy);
                var inventory = Display(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory");
                var beltCells = Display(Object.FindObjectOfType<UIInventoryInfoPanelNEW>(), "_itemsLeft");
                Assert.Equal(15, inventory.Count(c => c.gameObject.activeInHierarchy));

                Drag(beltCells[2], inventory[0]);
                Assert.Equal("Hook:1,Thatch:20,-,-,-", Cells(belt));
                Assert.Equal("Thatch:5", Cells(backpack).Split(',')[0]);

                container.Resolve<AddItem>().Fire("Thatch", 7);
                container.Resolve<RemoveItem>().Fire("Thatch", 30);
                Assert.Equal(3, belt.Cells.Concat(backpack.Cells).Where(c => c.Thing != null).Sum(c => c.Quantity));
            }
        }

        [Fact]
        public void TheBackpackGrowsToItsNextLevelForItsCostInDublonsAndNotWithoutThem()
        {
            using (new TempDataPath())
            {
                var container = Shop.ShopTests.StartGame(0);
                var backpack = container.ResolveId<IStorage>("backpack");
                Click(Object.FindObjectOfType<Survival.Views.UIView.UIHudControlsPanel>(), "_backpackButton");
                GameHost.Run(0.1f);
                var panel = Object.FindObjectOfType<UIInventoryPanelExtendable>();

                Click(panel, "_buy");
                GameHost.Run(0.1f);
                Assert.Equal(15, backpack.Cells.Length);

                container.Resolve<DublonSignals>().DublonAdd.Fire(12, "test");
                Click(panel, "_buy");
                GameHost.Run(0.1f);
                Assert.Equal(20, backpack.Cells.Length);
                Assert.Equal(2, container.Resolve<PlayerManager>().GetPlayerJson().Dublon);
                Assert.Equal(20, Display(panel, "_inventory").Count(c => c.gameObject.activeInHierarchy));
            }
        }
    }
}
