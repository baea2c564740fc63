using System.Linq;
using System.Reflection;
using Containers.Controllers;
using Host;
using MainScreen;
using Quests;
using Quests.Enums;
using Statistics;
using Statistics.Signals;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests.Quests
{
    public class QuestsTests
    {
        // From the program's start: the splash, the main screen's Play, then the Game scene's container.
        private static DiContainer StartGame()
        {
            GameHost.Start();
            GameHost.Run(1f);
            var main = Object.FindObjectOfType<MainScreenWindow2>();
            var play = typeof(MainScreenWindow2).GetField("_playButton", BindingFlags.Instance | BindingFlags.NonPublic);
            ((UISimpleButton)play.GetValue(main)).OnPointerClick(null);
            GameHost.Run(1f);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            return Object.FindObjectOfType<SceneContext>().Container;
        }

        [Fact]
        public void OnANewGameTheStartQuestAwakesAndItsProgressEndsItWithItsRewards()
        {
            using (new TempDataPath())
            {
                var container = StartGame();
                var quests = container.Resolve<QuestManager>();
                var quest = Assert.Single(quests.Started);
                Assert.Equal(("Quest1", QuestState.Awake), (quest.Uid, quest.State));

                // the game counts the thatch the player collects; three of them fulfil the quest's step
                container.Resolve<StatisticsAdd>().Fire("resource.collected.Thatch", 2);
                GameHost.Run(3f);
                var step = Assert.Single(quests.GetQuestProgress("Quest1").Steps);
                Assert.Equal((2, 3, false), (step.Now, step.Need, step.IsFinish));
                container.Resolve<StatisticsAdd>().Fire("resource.collected.Thatch", 1);
                GameHost.Run(1f);

                Assert.Empty(quests.Started);
                Assert.Equal(1, container.Resolve<StatisticsManager>().Get("quest.end.Quest1"));
                Assert.Equal(2, container.Resolve<StackContainer>().Count(new ThingType("Fish")));
            }
        }
    }
}
