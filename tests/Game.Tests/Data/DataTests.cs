/*
 * Drives the dublon, statistics and timer managers on their own in small Zenject containers, not
 * through a started game. Run binds a MockDataService as IDataService before each test's own
 * bindings, and Frames steps the engine a given number of frames. Inside a TempDataPath, the
 * statistics and timer tests save their state, call Engine.Reset and build a fresh container to
 * check what persisted across the restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Acme.Interfaces;
using Acme.Utils;
using Containers.Models;
using Dublons;
using Dublons.Signals;
using Installers;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Other;
using Quests.Enums;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Survival.Windows;
using Things.Enums;
using Things.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using Consume = Survival.Signals.Consume;

namespace Game.Tests.Data
{
    public class DataTests
    {
        /// <summary>
        /// The data service is bound before the caller's bindings, so every manager resolved from
        /// the container finds it.
        /// </summary>
        private static DiContainer Run(Action<DiContainer> bind)
        {
            var container = new DiContainer();
            container.Bind<IDataService>().To<MockDataService>().AsSingle();
            bind(container);
            return container;
        }

        /// <summary>
        /// The timer test's counts treat thirty frames as one second of game time, so Frames(30 *
        /// 59) stands for 59 seconds.
        /// </summary>
        private static void Frames(int count)
        {
            for (var i = 0; i < count; i++) Engine.Frame();
        }

        /// <summary>
        /// A plain in-memory balance with no checks of its own, so any refusal seen below comes
        /// from DublonsManager.
        /// </summary>
        private sealed class Wallet : ICurrencyAmount
        {
            public int Currency { get; set; }
            public void Give(int amount) => Currency += amount;
            public void Take(int amount) => Currency -= amount;
        }

        /// <summary>
        /// Traced from 10: 15 is refused, 4 is paid leaving 6, -1 is neither paid nor charged, the
        /// add makes 11, 12 is never offered, and 7 is charged only when pay runs, ending at 4.
        /// </summary>
        [Fact]
        public void TheBalancePaysOnlyWhatItCovers()
        {
            var container = new DiContainer();
            container.DeclareSignal<DublonSignals.Subtract>();
            container.DeclareSignal<DublonSignals.DelayedSubtract>();
            container.DeclareSignal<DublonSignals.Add>();
            container.Bind<DublonSignals>().AsSingle();
            var wallet = new Wallet { Currency = 10 };
            container.Bind<ICurrencyAmount>().FromInstance(wallet);
            // NonLazy plus the Resolve creates the manager, so it subscribes to the signals before
            // any of them fires.
            container.Bind<DublonsManager>().AsSingle().NonLazy();
            container.Resolve<DublonsManager>();
            var signals = container.Resolve<DublonSignals>();
            var log = new List<string>();
            Action pay = null;

            signals.DublonSubtract.Fire(15, () => log.Add("paid 15"), () => log.Add("refused 15"), "resurrection");
            signals.DublonSubtract.Fire(4, () => log.Add("paid 4"), null, "buy_process");
            signals.DublonSubtract.Fire(-1, () => log.Add("paid -1"), null, "chest_extension");
            signals.DublonAdd.Fire(5, "bank.video");
            // A delayed subtract hands its pay action to the first callback only when the balance
            // covers the amount; 12 is over 11, so pay stays null.
            signals.DublonDelayedSubtract.Fire(12, p => pay = p, () => log.Add("paid 12"), "chest_extension");
            Assert.Null(pay);
            signals.DublonDelayedSubtract.Fire(7, p => pay = p, () => log.Add("paid 7"), "chest_extension");
            // Nothing is taken until pay runs, so the balance is still 11.
            Assert.Equal(11, wallet.Currency);
            pay();

            Assert.Equal(new[] { "refused 15", "paid 4", "paid 7" }, log);
            Assert.Equal(4, wallet.Currency);
        }

        /// <summary>
        /// Declares the signals that StatisticsManager listens to and fires.
        /// </summary>
        private static DiContainer Statistics() => Run(c =>
        {
            c.DeclareSignal<StatisticsInc>();
            c.DeclareSignal<StatisticsAdd>();
            c.DeclareSignal<StatisticEvent>();
            c.DeclareSignal<StatisticsHappened>();
            c.Bind<StatisticsManager>().AsSingle();
        });

        [Fact]
        public void StatisticsCountWhatTheGameReportsAndKeepTheLifeAfterARestart()
        {
            using (new TempDataPath())
            {
                var container = Statistics();
                var statistics = container.Resolve<StatisticsManager>();
                var happened = new List<string>();
                // The listener gets each key with its running figure after every report.
                container.Resolve<StatisticsHappened>().Listen((key, value) => happened.Add(key + "=" + value));
                StatisticEntry progress = null;
                container.Resolve<StatisticEvent>().Listen((key, entry) => progress = entry);
                // Listening to a key also sends that key's updates out as StatisticEvent, whose
                // entry count reaches 2 below.
                statistics.Listen("item.use.Fish");
                var audio = new GameObject("Audio");
                audio.AddComponent<AudioSource>();
                // Consumator reports through StatisticsInc, so each fish eaten increments
                // item.use.Fish.
                var consumator = new Consumator(null, new Consume(), container.Resolve<StatisticsInc>(), audio.AddComponent<AudioPlayer>());
                var cell = new Cell();
                cell.Put(new Item { Uid = new ThingType("Fish"), Kind = ThingClass.Food, StackSize = 5 }, 3);

                consumator.Consume(cell);
                consumator.Consume(cell);
                container.Resolve<StatisticsAdd>().Fire("hook.dropDistance", 2.5);
                container.Resolve<StatisticsAdd>().Fire("hook.dropDistance", 1.5);
                container.Resolve<StatisticsInc>().Fire("island.arrived.1_2");

                Assert.Equal(1, cell.Quantity);
                Assert.Equal(2, statistics.Get("item.use.Fish"));
                Assert.Equal(2, progress.Count);
                Assert.Equal(new[] { "item.use.Fish=1", "item.use.Fish=2", "hook.dropDistance=2", "hook.dropDistance=4", "island.arrived.1_2=1" }, happened);
                var distance = statistics.GetLocalEntry("hook.dropDistance");
                // Two adds of 2.5 and 1.5 give a total of 4, an average of 4 / 2 = 2, a count of 2
                // and a last value of 1.5.
                Assert.Equal(new[] { 4, 2, 2, 1.5 }, new[] { distance[ValueKeyEnum.Total], distance[ValueKeyEnum.Average], distance[ValueKeyEnum.Count], distance[ValueKeyEnum.Last] });
                // Clearing by the prefix removes island.arrived.1_2 from the local entries, while
                // its global entry keeps its count of 1.
                statistics.ClearLocalEntry("island.arrived");
                Assert.Null(statistics.GetLocalEntry("island.arrived.1_2"));
                Assert.Equal(1, statistics.GetGlobalEntry("island.arrived.1_2").Count);
                statistics.SaveLocal();

                // After the reset, the new manager reads back the saved count of 2, but it has no
                // global entry for that key.
                Engine.Reset();
                var restarted = Statistics().Resolve<StatisticsManager>();
                Assert.Equal(2, restarted.Get("item.use.Fish"));
                Assert.Null(restarted.GetGlobalEntry("item.use.Fish"));
            }
        }

        private static GameTimer Timer(out DiContainer container)
        {
            container = Run(c =>
            {
                c.DeclareSignal<EndGameTimer>();
                c.DeclareSignal<Pause>();
            });
            // GameTimer is a component, so it needs a GameObject; the injection connects it to
            // this container's EndGameTimer and Pause signals.
            var timer = new GameObject("Timer").AddComponent<GameTimer>();
            container.Inject(timer);
            return timer;
        }

        [Fact]
        public void ATimerFiresWhenItsTimeIsUpStandsStillInAPauseAndOutlivesARestart()
        {
            using (new TempDataPath())
            {
                var timer = Timer(out var container);
                var ended = new List<int>();
                container.Resolve<EndGameTimer>().Listen(ended.Add);
                // Each Start returns the id that EndGameTimer fires later: a 0.5 s timer with two
                // flags, a saved 60 s timer, and a 30 s timer that is not saved.
                var delay = timer.Start(0.5f, true, false);
                var trip = timer.Start(60f);
                var cooldown = timer.StartWithoutSave(30f);

                Frames(10);
                container.Resolve<Pause>().Fire(true);
                // Frames that run during the pause do not count, so the 0.5 s delay is still
                // pending after them.
                Frames(30);
                Assert.Empty(ended);
                Assert.True(timer.IsPause);
                container.Resolve<Pause>().Fire(false);
                Frames(10);
                // Twenty running frames pass the 0.5 s delay, and trip reads 59 s remaining and 1
                // s elapsed in whole seconds.
                Assert.Equal(new[] { delay }, ended);
                Assert.Equal(59, timer.GetRemainingTimeInInteger(trip));
                Assert.Equal(1, timer.GetTimeInInteger(trip));

                Engine.Reset();
                timer = Timer(out container);
                container.Resolve<EndGameTimer>().Listen(ended.Add);
                // trip was saved, so it resumes with time still counting down.
                Assert.InRange(timer.GetRemainingTime(trip), 55f, 58.34f); // the real time the restart takes runs on
                // cooldown was started without saving, so it reads zero after the restart.
                Assert.Equal(0f, timer.GetRemainingTime(cooldown));
                var next = timer.Start(1f);
                // Ids keep growing across the restart, so the new timer cannot reuse cooldown's
                // id.
                Assert.True(next > cooldown);
                Frames(30 * 59);
                // 59 seconds of frames end next after one second and then trip, so the ids arrive
                // in order of expiry after delay.
                Assert.Equal(new[] { delay, next, trip }, ended);
            }
        }
    }
}
