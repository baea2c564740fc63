/*
 * Tests that tutorial progress from finished quests survives an engine reset, and that pausing the
 * app schedules the come-back pushes. A helper builds a fresh container that records each quest
 * awakening in a caller-owned list and then initializes the tutorial manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using DropContainers01;
using Installers;
using Markers.Models;
using Markers.Signals;
using Quests;
using Quests.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Game.Tests.Misc
{
    public class MiscTests
    {
        private static DiContainer Tutorial(List<string> awoken)
        {
            var container = new DiContainer();
            container.Bind<IDataService>().To<MockDataService>().AsSingle();
            container.DeclareSignal<QuestAwake>();
            container.DeclareSignal<QuestStart>();
            container.DeclareSignal<QuestFinish>();
            container.DeclareSignal<QuestDone>();
            container.DeclareSignal<QuestChange>();
            container.DeclareSignal<QuestStepStart>();
            container.DeclareSignal<Survival.Signals.TutorialQuestStart>();
            container.Bind<QuestSignals>().AsSingle();
            container.Bind<TutorialManager>().AsSingle().WithArguments(new TutorialManager.Settings("Quest1"));
            // The listener is attached before Initialize, so any awakening fired during Initialize
            // is recorded.
            container.Resolve<QuestSignals>().Awake.Listen(awoken.Add);
            container.Resolve<TutorialManager>().Initialize();
            return container;
        }

        [Fact]
        public void TheTutorialStartsWithItsFirstQuestAndAwaitsTheNextOneAfterARestart()
        {
            // Both container builds below run inside this one temporary data path, which is
            // disposed only after the last assertion.
            using (new TempDataPath())
            {
                var awoken = new List<string>();
                var container = Tutorial(awoken);
                var done = container.Resolve<QuestSignals>().Done;
                done.Fire("Quest1");
                // The quests are finished out of order; the assertions below only require the
                // result to be tutorial 5.
                done.Fire("Quest4");
                done.Fire("Quest2");
                done.Fire("Quest30");
                var tutorial = container.Resolve<TutorialManager>();
                Assert.Equal(5, tutorial.CurrentTutorial());
                Assert.True(tutorial.IsTutorialIIsland());

                // Nothing is fired between this reset and the check below, so the 5 read there
                // must come from state that outlived the first container.
                Engine.Reset();
                container = Tutorial(awoken);
                tutorial = container.Resolve<TutorialManager>();
                Assert.Equal(5, tutorial.CurrentTutorial());
                container.Resolve<QuestSignals>().Done.Fire("Quest12");
                Assert.Equal(13, tutorial.CurrentTutorial());
                Assert.False(tutorial.IsTutorialIIsland());
                // The same list spans both builds, so holding just "Quest1" shows the second
                // Initialize awakened no quest.
                Assert.Equal(new[] { "Quest1" }, awoken);
            }
        }

        [Fact]
        public void PausingTheAppSchedulesTheComeBackPushes()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();

                // the app goes to the background: Unity sends OnApplicationPause(true); the station push listener schedules its pushes,
                // the come-back ones from 200 on, two days each of five of LocalPush's texts (the notification stand-in keeps them by id)
                Engine.SendApplicationMessage("OnApplicationPause", true);
                // The provider and its pending map are private, so they are reached by field name.
                var provider = Game.Tests.UiActions.Field(c.Resolve<DefaultNamespace.PushManager>().Controller, "_provider");
                var pending = Game.Tests.UiActions.Field<Dictionary<int, string>>(provider, "_pending");
                // Only ids in [200, 250) are counted, so pushes scheduled under other ids leave
                // the count unchanged.
                Assert.Equal(10, pending.Keys.Count(id => id >= 200 && id < 250));
            }
        }
    }
}
