using System;
using System.Collections.Generic;
using System.IO;
using Acme.Cloud.DataService;
using DefaultNamespace.Survival.Days;
using DropContainers01;
using Installers;
using Other;
using Spreadsheets.Stepables;
using Survival.Activities;
using Statistics.Signals;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Helpers;
using Survival.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Player
{
    public class NeedsAndToolsTests
    {
        [Fact]
        public void TheDaysCounterCountsEachNewDayOfTheSunAndKeepsIt()
        {
            using (new TempDataPath())
            {
                var sun = new GameObject("Sun").AddComponent<Sun>();
                JsonUtility.FromJsonOverwrite("{\"_dayDuration\":2}", sun);
                var view = new GameObject("Days").AddComponent<DaysView>();
                Engine.Fill(view);
                var days = new DaysManager(view, sun, new MockDataService());
                days.Attach(new GameObject("Hud").transform);
                Assert.Equal("1", GetText(view));

                // the step manager steps the days each frame; the sun's course starts over every 2 seconds (60 frames)
                var steps = new StepableManager(new List<IStepable> { days }, new List<ILateStepable>());
                for (var i = 0; i < 150; i++)
                {
                    Engine.Frame();
                    steps.Tick();
                }

                Assert.Equal("3", GetText(view));

                var restarted = new DaysManager(view, sun, new MockDataService());
                restarted.Attach(view.transform.parent);
                Assert.Equal("3", GetText(view));
            }
        }

        [Fact]
        public void TheActionButtonOpensOnlyWhatLiesAheadWithinReach()
        {
            Engine.Reset();
            var camera = new GameObject("Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            var caster = new Caster();

            var stationObject = new GameObject("Station");
            stationObject.AddComponent<BoxCollider>();
            stationObject.layer = LayerMask.NameToLayer("Station");
            stationObject.transform.position = new Vector3(0f, 0f, 2f);
            var station = stationObject.AddComponent<UIStationComponent>();

            var opened = new List<UIStationComponent>();
            var openStation = new OpenStation();
            openStation.Listen(opened.Add);
            var activity = new Station(new Station.Settings { Distance = 3f }, caster, openStation);
            var containers = new PickupContainer(new PickupContainer.Settings(), caster, new OnPickupDropContainer());

            Assert.True(activity.Check());
            Assert.False(containers.Check());
            activity.Act();
            Assert.Equal(new[] { station }, opened);

            // out of reach: nothing to do, and the button stays idle
            stationObject.transform.position = new Vector3(0f, 0f, 5f);
            Assert.False(activity.Check());
            activity.Act();
            Assert.Single(opened);
            Engine.Reset();
        }

        [Fact]
        public void APickedUpThingGivesItsItemsAndExperienceButASpecialOneIsLeft()
        {
            Engine.Reset();
            new GameObject("Camera").AddComponent<Camera>().tag = "MainCamera";
            var generator = ScriptableObject.CreateInstance<ItemGenerator>();
            generator.Pickables.Add(new PickableRandom
            {
                Name = "Barrel",
                Items = { new ItemEntry { Name = "Plank", Min = 2, Max = 2 }, new ItemEntry { Name = "Nothing", Min = 1, Max = 1 } }
            });
            var added = new List<string>();
            var experience = new List<int>();
            var addItem = new AddItem();
            addItem.Listen((uid, count) => added.Add(uid + "x" + count));
            var addExpirience = new AddExpirience();
            addExpirience.Listen(experience.Add);
            var pickables = new PickablesManager(generator, ScriptableObject.CreateInstance<Pickables>(), addItem, new StatisticsAdd(), addExpirience, null);
            var doPickup = new DoPickup();
            var pickup = new Pickup(new Pickup.Settings(), new Caster(), pickables, doPickup);

            var barrel = new GameObject("Barrel");
            barrel.AddComponent<BoxCollider>();
            barrel.layer = LayerMask.NameToLayer("Item");
            barrel.transform.position = new Vector3(0f, 0f, 2f);
            var pickable = barrel.AddComponent<PickableComponent>();
            pickable.Uid = "Barrel";

            Assert.True(pickup.Check());
            pickup.Act();
            Assert.Equal(new[] { "Plankx2" }, added);
            Assert.Equal(new[] { 5 }, experience);

            pickable.Special = true;
            doPickup.Fire(pickable);
            Assert.Single(added);
            Engine.Reset();
        }

        private static string GetText(DaysView view)
        {
            var field = typeof(DaysView).GetField("_amountDays", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return ((UnityEngine.UI.Text)field.GetValue(view)).text;
        }
    }
}
