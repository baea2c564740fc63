using System;
using System.Linq;
using Containers;
using DefaultNamespace.Survival.Days;
using Host;
using Survival.Views;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.Player
{
    public class NeedsAndToolsTests
    {
        [Fact]
        public void ThirtySecondsAfterPlayThePlayerStillStandsOnTheRaft()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Map");
                GameHost.Run(0.5f);
                UiActions.Click(Object.FindObjectOfType<MainScreen.MainScreenWindow2>(), "_playButton");
                GameHost.Run(30f);
                var player = Object.FindObjectOfType<Movement>();
                Assert.True(player.Grounded);
                Assert.False(player.IsSwimming());
                Assert.Equal(new Vector3(0f, 0.9f, 0f), player.Position); // on the start raft's foundation at the origin
            }
        }

        [Fact]
        public void TheDaysCounterCountsEachNewDayOfTheSunAndKeepsIt()
        {
            using (new TempDataPath())
            {
                Quests.QuestsTests.StartGame();
                Assert.Equal("1", Days());

                // the sun's day (600 s) passes, thirty times as fast
                Time.timeScale = 30f;
                GameHost.Run(601f);
                Assert.Equal("2", Days());

                Quests.QuestsTests.StartGame();
                Assert.Equal("2", Days());
            }
        }

        [Fact]
        public void ACraftedBowShootsAnArrowFromTheBackpack()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var belt = c.ResolveId<IStorage>("belt");
                Inventory.PickupsTests.HookABarrel();
                Inventory.PickupsTests.HookABarrel();
                Crafting.CraftingTests.Craft("Bow"); // 2 thatch
                Crafting.CraftingTests.Close();
                Crafting.CraftingTests.Craft("Arrow"); // an arrow for each thatch left
                Crafting.CraftingTests.Close();
                var backpack = Crafting.CraftingTests.ToBackpack(c, "Arrow");
                int Arrows() => backpack.Cells.Where(cell => cell.Thing?.Uid.Uid == "Arrow").Sum(cell => cell.Quantity);
                var arrows = Arrows();
                Assert.True(arrows > 0);

                // the bow's cell in the backpack window shows its damage (data/Settings/WeaponModels), and its action button shoots the arrow that its model names
                var bow = Array.FindIndex(belt.Cells, cell => cell.Thing?.Uid.Uid == "Bow");
                Assert.Equal("25", UiActions.Field<UnityEngine.UI.Text>(UiActions.Display(Object.FindObjectOfType<Survival.Views.Panels.UIInventoryInfoPanelNEW>(true), "_itemsLeft")[bow], "_label").text);
                var button = UiActions.Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[bow];
                button.OnPointerDown(new PointerEventData(null));
                button.OnPointerUp(new PointerEventData(null));
                GameHost.Run(1f);
                Assert.Equal(arrows - 1, Arrows());
                Assert.Equal(1, GameObject.Find("Ammo").transform.childCount); // LongrangeShooter's flying arrows
            }
        }

        private static string Days() => UiActions.Field<UnityEngine.UI.Text>(Object.FindObjectOfType<DaysView>(true), "_amountDays").text;
    }
}
