using System.Linq;
using System.Reflection;
using Acme.Gui.Signals;
using Containers.Controllers;
using Host;
using MainScreen;
using Quests;
using Quests.Enums;
using Quests.Signals;
using DefaultNamespace.Survival.StopTraining;
using InteractableInterface.StandartView;
using InteractableTutorial;
using Prefabs.Ui.UI_New.Quests;
using Quests.UI;
using Observer.Models;
using Statistics;
using Survival.Components;
using Survival.Hints;
using Survival.Scales.UI;
using Survival.Views.HintStatus;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;

namespace Game.Tests.Quests
{
    /// <summary>
    /// Each test drives the game only through its UI and host, inside its own TempDataPath, so
    /// saved progress stays within that test.
    /// </summary>
    public class QuestsTests
    {
        // From the program's start: the splash, the main screen's Play, then the Game scene's container.
        internal static DiContainer StartGame()
        {
            GameHost.Start();
            GameHost.Run(1f);
            Click(Object.FindObjectOfType<MainScreenWindow2>(), "_playButton");
            GameHost.Run(1f);
            // Checked before the container is read, so that the SceneContext found is the Game
            // scene's.
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            LookAhead();
            return Object.FindObjectOfType<SceneContext>().Container;
        }

        // The start turns his look to the tutorial's box (TutorialScene.OnTutorial01): once it has, he turns it back to the sea ahead.
        internal static void LookAhead()
        {
            // This second of game time lets the start's turn to the box finish first, so it cannot
            // override the turn back.
            GameHost.Run(1f);
            var ahead = Camera.main.transform.position + Vector3.forward * 10f;
            // The point lies 10 units along world forward from the camera. The turn stops within 1
            // degree of it.
            Enemies.EnemiesTests.TurnTo(ahead, () => Vector3.Angle(Camera.main.transform.forward, Vector3.forward) < 1f);
        }

        // The HUD's action button that holds the hook, pressed and let go: the hook flies where the player looks.
        private static void ThrowTheHook()
        {
            // Slot 0 is taken to hold the hook.
            var button = Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[0];
            // A press is a down followed by an up, as a real tap sends them.
            button.OnPointerDown(new PointerEventData(null));
            button.OnPointerUp(new PointerEventData(null));
            // Five seconds cover the hook's flight out and back.
            GameHost.Run(5f);
        }

        private static UISimpleButton Button(object view, string name) => Field<UISimpleButton>(view, name);

        [Fact]
        public void OnANewGameTheStartQuestAwakesAndItsProgressEndsItWithItsRewards()
        {
            using (new TempDataPath())
            {
                var container = StartGame();
                var quests = container.Resolve<QuestManager>();
                var quest = Assert.Single(quests.Started);
                Assert.Equal(("Quest1", QuestState.Awake), (quest.Uid, quest.State));
                // GameObject.Find sees only active objects, so the box must be found while it is
                // still shown.
                var box = GameObject.Find("TutorialBox(Clone)"); // the tutorial scene's box ahead, which the quest's end clears
                Assert.True(box.activeInHierarchy);

                var hud = Object.FindObjectOfType<UINewHudQuestPanel>();
                // the HUD's quest button opens the quests window: the quest with its condition and reward
                Button(hud, "_button").OnPointerClick(null);
                var window = Object.FindObjectOfType<UIQuestsView>();
                Assert.True(window.gameObject.activeInHierarchy);
                // Several sub-panels exist, and only the open quest's one is active.
                var panel = Object.FindObjectsOfType<UIQuestSubPanel>().Single(p => p.gameObject.activeInHierarchy);
                Assert.Equal("Fish thatch out of the sea with your hook", Field<Text>(panel, "_description").text);
                Assert.Equal("0/3", Field<Text[]>(Field<UIConditionsSubPanel>(panel, "_conditions"), "_counts")[0].text);
                var reward = Field<UIUpgradableResultSlot[]>(Field<UIRewardsSubPanel>(panel, "_rewards"), "_slots")[0];
                Assert.Equal(("Fish", "x2"), (reward.GetItem().Uid.Uid, Field<Text>(reward, "_count").text));
                Button(window, "_close").OnPointerClick(null);
                Assert.False(window.gameObject.activeInHierarchy);

                // the game counts the thatch the player hooks out of the sea (a barrel holds two); three of them fulfil the quest's step
                Inventory.PickupsTests.HookABarrel();
                // One barrel gives two thatch, so 2 of the 3 needed and the step is not yet
                // finished.
                var step = Assert.Single(quests.GetQuestProgress("Quest1").Steps);
                Assert.Equal((2, 3, false), (step.Now, step.Need, step.IsFinish));
                // The second barrel brings the count to 4, past the 3 needed.
                Inventory.PickupsTests.HookABarrel();
                GameHost.Run(1f);

                Assert.Equal("Quest2", Assert.Single(quests.Started).Uid); // the chain's next quest
                // Unity's == treats a destroyed object as null, while the reference itself stays
                // set, so Assert.Null would fail here.
                Assert.True(box == null);
                Assert.Equal(1, container.Resolve<StatisticsManager>().Get("quest.end.Quest1"));
                // The total of four includes the two fish of the reward shown as x2 above.
                Assert.Equal(2 + 2, container.Resolve<StackContainer>().Count(new ThingType("Fish")));
            }
        }
    
        [Fact]
        public void TheSplashShowsTheVisibleHintsInTheirOrderOneAStart()
        {
            using (new TempDataPath())
            {
                // The hint's text is read from the private field, since the view exposes no
                // getter.
                string Hint()
                {
                    var view = Object.FindObjectOfType<HintView>();
                    return ((Text)typeof(HintView).GetField("_hint", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).text;
                }

                GameHost.Start();
                Assert.Equal("Build your raft wider to carry stations", Hint());
                // Reset keeps the same data path, so the hint's place carries over to the next
                // start.
                Engine.Reset();
                GameHost.Start();
                Assert.Equal("Cook fish before you eat it", Hint());
                Engine.Reset();
                GameHost.Start();
                // The third start shows the first hint again, so the order wraps after two.
                Assert.Equal("Build your raft wider to carry stations", Hint());
            }
        }
    
        [Fact]
        public void AStartedEffectsIconOnTheHudShowsItsHintStatusWhenTapped()
        {
            using (new TempDataPath())
            {
                var container = StartGame();
                // thirst runs out after 400 s of game time (data/Settings/EffectsData), here thirty times as fast, the needs' alerts closed as they show:
                // its effect's icon shows on the HUD
                Time.timeScale = 30f;
                // At thirty times speed, 400 s of game time take about 14 runs of a second. The
                // cap of 500 leaves margin. If no icon shows, effect stays null and the tap below
                // throws.
                UiEffect effect = null;
                for (var i = 0; i < 500 && effect == null; i++)
                {
                    GameHost.Run(1f);
                    Player.PlayerTests.CloseAlerts();
                    effect = Object.FindObjectsOfType<UiEffect>().SingleOrDefault(e => e.Uid == "Thirst.Dehydrated" && e.gameObject.activeInHierarchy);
                }
                // Time.timeScale is global, so it is put back before the rest of the test runs.
                Time.timeScale = 1f;

                effect.GetComponent<UISimpleButton>().OnPointerClick(null);
                var view = Object.FindObjectOfType<HintStatusView>();
                Assert.True(view.gameObject.activeInHierarchy);
                // The array is indexed by the HintDirection value, so its order must follow that
                // enum.
                var hint = Field<HintStatusObject[]>(view, "_hints")[(int)HintStatusManager.HintDirection.Under];
                Assert.Equal(("Dehydrated", "You lose health until you drink"), (Field<Text>(hint, "_header").text, Field<Text>(hint, "_text").text));
            }
        }

        // From Play along the quest chain (World.WorldTests' trip to island 1.1, whose box gives thatch) to Quest18.
        internal static DiContainer PlayToQuest18()
        {
            var container = World.WorldTests.PlayToTheIsland();
            var box = Object.FindObjectsOfType<DropContainers01.DropContainerComponent>().Single(d => d.name == "Box(Clone)");
            // Markers name their target by its instance id as a string.
            World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m.Uid == box.gameObject.GetInstanceID().ToString()));
            Click(Object.FindObjectOfType<Survival.Views.UIPanels.UIDropContainerPanel>(), "_onTakeAll"); // the box's window closes once all is taken
            GameHost.Run(2f); // Quest8, done on the island, ends once no window is open; Quest12 starts
            World.WorldTests.BackToTheRaft(container); // Quest12; Quest13 floats its thatch (data/Resources/Tutorial/TutorialThatch) ahead and turns the player to it
            ThrowTheHook();
            // No TutorialThatch left in the world means the hook took it.
            Assert.Equal(0, Object.FindObjectsOfType<PickableComponent>().Count(p => p.Uid == "TutorialThatch"));
            World.WorldTests.CraftAndPlace("ThatchFoundation"); // Quest14
            GameHost.Run(2f);
            // Only one quest runs at a time, so Single also proves the earlier ones ended.
            Assert.Equal("Quest18", Assert.Single(container.Resolve<QuestManager>().Started).Uid);
            return container;
        }

        [Fact]
        public void Quest18sInteractableTutorialLeadsToTheFishingRodWhoseCatchFromTheSeaEndsIt()
        {
            using (new TempDataPath())
            {
                var container = PlayToQuest18();
                var steps = container.Resolve<InteractableTutorialStepManager>();
                string Now(string field) => (string)typeof(InteractableTutorialStepManager)
                    .GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(steps);
                Assert.Equal(("Main.Hud", "Craft"), (Now("_nowPath"), Now("_nowComponentUid")));

                // a tap on the HUD's crafting button, whose interactable part sits in the HUD's window (data/Resources/Interface/HudControls)
                var button = Field<UIAnimatorButton>(Object.FindObjectOfType<UIHudControlsPanel>(), "_craftingButton");
                // Every click handler on the button is called, the interactable tutorial part as
                // well as the button.
                foreach (var handler in button.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(null);
                GameHost.Run(0.3f);
                Assert.True(Object.FindObjectOfType<Survival.Views.UICraftingView>().gameObject.activeInHierarchy);
                Assert.Equal(("Main.Crafting", "FishingRod"), (Now("_nowPath"), Now("_nowComponentUid")));

                // a tap on the fishing rod's recipe slot in the crafting window (data/Resources/Interface/Crafting)
                var slot = Object.FindObjectsOfType<InteractableComponent>().Single(i => i.ComponentUid == "FishingRod");
                foreach (var handler in slot.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(null);
                // Tapping the slot clears the tutorial's select steps.
                Assert.Null(typeof(InteractableTutorialStepManager).GetField("_selectSteps", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(steps));

                // the rod crafted and cast from its belt cell's action button, turned to the open sea: its line lands on it (the Game scene's Water), a fish bites
                // while the bobber shrinks (3 s), and a second press pulls it out
                Crafting.CraftingTests.Close();
                Crafting.CraftingTests.Craft("FishingRod");
                Crafting.CraftingTests.Close();
                var belt = container.ResolveId<Containers.IStorage>("belt");
                // Action buttons follow the belt's cell order, so the rod's cell index picks its
                // button.
                var rod = Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[System.Array.FindIndex(belt.Cells, c => c.Thing?.Uid.Uid == "FishingRod")];
                // The count is taken before the cast, so the catch shows as exactly one more.
                var fish = container.Resolve<StackContainer>().Count(new ThingType("Fish"));
                Player.NeedsAndToolsTests.FaceTheSea();
                rod.OnPointerDown(new PointerEventData(null));
                rod.OnPointerUp(new PointerEventData(null));
                // Four seconds cover the bobber's 3 s shrink before the second press.
                GameHost.Run(4f);
                rod.OnPointerDown(new PointerEventData(null));
                rod.OnPointerUp(new PointerEventData(null));
                GameHost.Run(1f);
                Assert.Equal(fish + 1, container.Resolve<StackContainer>().Count(new ThingType("Fish")));
                Assert.Equal("Quest22", Assert.Single(container.Resolve<QuestManager>().Started).Uid); // Quest18 ended
            }
        }

        [Fact]
        public void AtQuest18TheWayBackFromAnIslandAsksToStopTrainingAndANoStopsItForGood()
        {
            using (new TempDataPath())
            {
                var container = PlayToQuest18();
                World.WorldTests.SwimToTheIsland(container, "1.1");
                var training = container.Resolve<StopTrainingManager>();
                // The question is asked on the way back to the raft, not on the way to the island.
                Assert.Null(Object.FindObjectOfType<YesNoPopup>());

                World.WorldTests.BackToTheRaft(container);
                var popup = Object.FindObjectOfType<YesNoPopup>();
                Assert.True(popup.gameObject.activeInHierarchy);
                Button(popup, "_noButton").OnPointerClick(null);
                Assert.True(training.IsStop);

                // The restart uses the same data path, so IsStop must have been saved.
                Engine.Reset();
                Assert.True(StartGame().Resolve<StopTrainingManager>().IsStop);
            }
        }
    }
}
