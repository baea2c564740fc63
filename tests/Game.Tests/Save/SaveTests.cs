/*
 * These tests drive the whole game through GameHost to check what outlasts a restart:
 * construction, belt, hunger and recipes, a timer, and a player's new name. They also check
 * localized popup texts and the console's report of a hooked barrel. Most tests run inside a
 * TempDataPath scope that is disposed at the end. Engine.Reset stands for closing the game, and a
 * fresh start follows it, so any value checked afterwards must have come back from saved data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Timer;
using Construct;
using Construct.Controllers;
using Containers;
using Host;
using MainScreen;
using Other;
using Statistics.Signals;
using Survival.Components;
using Survival.Controllers;
using Survival.GameOver;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using TMPro;
using Survival.Windows;
using Survival.Views.Panels;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;

namespace Game.Tests.Save
{
    public class SaveTests
    {
        /// <summary>
        /// Starts the Game scene and runs half a second so its SceneContext exists before
        /// LookAhead. It returns that scene's container. Each restart builds a new one, so callers
        /// must use the returned container rather than one from an earlier start.
        /// </summary>
        private static DiContainer StartGame()
        {
            GameHost.Start("Game");
            GameHost.Run(0.5f);
            Quests.QuestsTests.LookAhead();
            return Object.FindObjectOfType<SceneContext>().Container;
        }

        [Fact]
        public void TheGameIsSavedWhenItLeavesTheSceneAndRestoredAfterARestart()
        {
            using (new TempDataPath())
            {
                // a new game: the starting raft, the hook on the belt; a barrel hooked, a foundation studied, crafted and placed
                var container = StartGame();
                // The construction count is taken before the foundation is placed. After the
                // restart exactly one more is expected (raft + 1).
                var raft = container.Resolve<Builder>().GetConstructions().Count;
                Assert.True(raft > 0);
                Assert.Equal("Hook", container.ResolveId<IStorage>("belt").Cells[0].Thing.Uid);
                Inventory.PickupsTests.HookABarrel();
                Crafting.CraftingTests.Craft("ThatchFoundation");
                Crafting.CraftingTests.Place();
                // Hunger is read after all the actions. The restored value must match it exactly.
                var hunger = container.Resolve<ICharacteristicManager>().GetCharacteristic("Hunger").Value;
                Assert.True(hunger < 100);

                // pause → main menu → yes: the level unloads and SaveGameManager saves; then the game is closed and started again
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_settingsButton");
                Click(container.Resolve<UIPauseView>(), "_mainMenuButton");
                Click(container.Resolve<YesNoPopup>(), "_yesButton");
                // One second lets the unload and the switch to the Map scene finish before the
                // scene name is checked.
                GameHost.Run(1f);
                Assert.Equal("Map", SceneManager.GetActiveScene().name);
                // Drops the in-memory state, so only what was saved can reach the next start.
                Engine.Reset();
                container = StartGame();

                var belt = container.ResolveId<IStorage>("belt").Cells;
                // Empty cells are filtered out. The barrel's fish is expected in the cell after
                // the hook.
                Assert.Equal(new[] { "Hook", "Fish" }, belt.Where(c => c.Thing != null).Select(c => c.Thing.Uid.ToString()));
                Assert.Equal(raft + 1, container.Resolve<Builder>().GetConstructions().Count);
                Assert.Equal(hunger, container.Resolve<ICharacteristicManager>().GetCharacteristic("Hunger").Value);
                Assert.Contains("ThatchFoundation", container.Resolve<PlayerManager>().GetPlayerJson().RecipeUids);
            }
        }

        [Fact]
        public void ATimerRunsOnWhileTheGameIsClosed()
        {
            using (new TempDataPath())
            {
                GameHost.Start();
                var timers = ProjectContext.Instance.Container.Resolve<TimersManager>();
                timers.ActiveTimer("FreeGift");
                Assert.False(timers.IsFinish("FreeGift"));
                // A reading between 1 and 2 seconds bounds the FreeGift duration. The 2100 ms
                // sleep below is meant to outlast it.
                Assert.InRange(timers.GetTime("FreeGift"), 1, 2);

                // closed for longer than the timer: the next start finds it finished
                Engine.Reset();
                // Game time does not advance while the game is down, so the timer can only finish
                // here if it is measured against the real clock across the restart.
                Thread.Sleep(2100);
                GameHost.Start();
                Assert.True(ProjectContext.Instance.Container.Resolve<TimersManager>().IsFinish("FreeGift"));
            }
        }

        [Fact]
        public void TextsAreLookedUpByKeyInTheShippedDataInTheDetectedLanguage()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();
                var popup = container.Resolve<YesNoPopup>();

                // pause → main menu asks: the detected language's own text, else the key's first one
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_settingsButton");
                Click(container.Resolve<UIPauseView>(), "_mainMenuButton");
                // The header is the detected language's text. The description falls back to the
                // key's first text.
                Assert.Equal("主選單", Field<Text>(popup, "_header").text);
                Assert.Equal("Leave the raft for the main menu?", Field<Text>(popup, "_description").text);
                // No closes the popup without leaving the level, so the container stays usable for
                // the lookup below.
                Click(popup, "_noButton");

                // a key the data lacks: no translation
                Assert.Equal(LocalizationManager.NO_TRANSLATE, container.Resolve<LocalizationManager>().Get("Popups.YesNo.Unknown"));
            }
        }

        [Fact]
        public void TheConsoleTellsWhatAHookedBarrelGaveAndTheChangedNameIsSaved()
        {
            using (new TempDataPath())
            {
                // from Play the console tells of the items a hooked barrel gives
                var container = Quests.QuestsTests.StartGame();
                var message = Field<List<UIConsoleElementComponent>>(Object.FindObjectOfType<UIConsoleView>(), "_elements")[0];
                Assert.False(message.gameObject.activeSelf);
                Inventory.PickupsTests.HookABarrel();
                var label = Field<Text>(message, "_label"); // it tells each gain in turn, the thatch first, 1.6 s each
                // Advances frame by frame until the fish line shows or 3 seconds of game time
                // pass. Messages last 1.6 s each and the thatch comes first, so the fish line
                // appears after about 1.6 s. On timeout the asserts below fail.
                for (var end = Time.time + 3f; label.text != "<color=white>1 x Fish</color>" && Time.time < end; ) Engine.Frame();
                Assert.True(message.gameObject.activeSelf);
                Assert.Equal("<color=white>1 x Fish</color>", label.text);

                // the player changes his name, and it is saved with him
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_backpackButton");
                GameHost.Run(0.1f);
                Click(Object.FindObjectOfType<UIInventoryInfoPanelNEW>(), "_nameButton");
                var popup = container.Resolve<ChangeNamePopup>();
                // The name popup starts with the default player name before it is replaced.
                Assert.Equal("玩家", Field<InputField>(popup, "_name").text);
                Field<InputField>(popup, "_name").text = "Captain";
                Click(popup, "_acceptButton");
                Assert.False(popup.gameObject.activeSelf);
                Click(Object.FindObjectOfType<Survival.Views.UIBackpackView>(), "_close");
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_settingsButton");
                Click(container.Resolve<UIPauseView>(), "_mainMenuButton");
                Click(container.Resolve<YesNoPopup>(), "_yesButton");
                GameHost.Run(1f);
                Engine.Reset();
                // StartGame's container is not needed here. PlayerManager is resolved from the
                // ProjectContext, which the restart rebuilds as well.
                StartGame();
                Assert.Equal("Captain", ProjectContext.Instance.Container.Resolve<PlayerManager>().GetPlayerJson().Name);
            }
        }
    }
}
