using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Containers;
using Host;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using InteractableInterface.View;
using InteractionObjects;
using Markers.Models;
using Markers;
using Markers.Signals;
using Containers.Models;
using InteractionObjects.LongUnlock;
using InteractionObjects.Windows.InteractionWithItems;
using InteractionObjects.Windows.View;
using DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem;
using Survival.Widgets.UI.Cells_Controllers;
using Save.Models;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Acme.Gui.Signals;
using Survival.Widgets;
using Things.Models;
using UnityEngine.EventSystems;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;
using static Game.Tests.World.WorldTests;

namespace Game.Tests.Inventory
{
    public class InteractionTests
    {
        // From Play to island 1.1 (hooked barrels gave 4 thatch, 2 fish and a hook to the belt, 2 fish to the backpack); a tap on a character's HUD marker.
        private static InteractionObjectComponent Meet(DiContainer container, string uid)
        {
            var component = Object.FindObjectsOfType<InteractionObjectComponent>().Single(i => i.Uid == uid);
            Tap(World.WorldTests.Markers().Single(m => m.SupportUid == uid));
            GameHost.Run(0.7f);
            return component;
        }

        private static int Held(DiContainer container, string uid) => new[] {"belt", "backpack"}.SelectMany(id => container.ResolveId<IStorage>(id).Cells)
            .Where(c => c.Thing != null && c.Thing.Uid.Uid == uid).Sum(c => c.Quantity);

        // The hooked thatch lies on the belt, which the panels' inventory (the backpack) does not show: three more go to the backpack by hand.
        private static void ThatchToTheBackpack(DiContainer container)
        {
            var thatch = new Cell();
            thatch.Put(container.Resolve<Items>().Get("Thatch"), 3);
            container.Resolve<AddItemGroup>().Fire(new InventoryObserver.Data {Cells = new[] {thatch}});
        }

        // The inventory display's cell that holds the item.
        private static UIDragItemCell Cell(UIDragContainerDisplay display, string uid) =>
            display.Cells[System.Array.FindIndex(Field<IStorage>(display, "_storage").Cells, c => c.Thing != null && c.Thing.Uid.Uid == uid)];

        [Fact]
        public void AnObjectThatGivesShowsItsMarkerWhoseClickOpensItsGiftAndTakingItEndsTheInteraction()
        {
            using (new TempDataPath())
            {
                var container = PlayToTheIsland();
                var fish = Held(container, "Fish");
                var component = Meet(container, "Fisherman");
                var panel = Object.FindObjectOfType<UIDropContainerPanel>();
                Assert.True(panel.gameObject.activeInHierarchy);

                Click(panel, "_onTakeAll");
                GameHost.Run(0.1f);
                Assert.Equal(fish + 2, Held(container, "Fish"));
                Assert.True(component == null);
                Assert.DoesNotContain(container.Resolve<InteractionManager>().MyComponents, i => i.Uid == "Fisherman");
            }
        }

        [Fact]
        public void ALockOpensWithItsItemsDraggedIntoItAndPaysDublons()
        {
            using (new TempDataPath())
            {
                var container = PlayToTheIsland();
                ThatchToTheBackpack(container);
                var dublons = container.Resolve<PlayerManager>().GetPlayerJson().Dublon;

                Meet(container, "Gate");
                var panel = Object.FindObjectOfType<UILongUnlockPanel>();
                Assert.True(panel.gameObject.activeInHierarchy);
                var inventory = Field<UIDragContainerDisplay>(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory");
                var lockCells = Field<LockContainerDisplay>(panel, "_container").Cells;

                var thatch = Cell(inventory, "Thatch");
                thatch.OnPointerDown(new PointerEventData(null));
                thatch.OnBeginDrag(new PointerEventData(null));
                thatch.OnEndDrag(new PointerEventData(null) {pointerEnter = lockCells[0].gameObject});
                Assert.Equal(4, Held(container, "Thatch"));

                Click(panel, "_button");
                GameHost.Run(0.1f);
                Assert.Equal(dublons + 5, container.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            }
        }

        [Fact]
        public void AnUnknownContainerTradesItsOfferForTheItemsItAsksForOnceTheyAreHeld()
        {
            using (new TempDataPath())
            {
                var container = PlayToTheIsland();
                var hooks = Held(container, "Hook");

                var trader = Meet(container, "Trader");
                var panel = Object.FindObjectOfType<UIUnknownContainer>();
                Assert.True(panel.gameObject.activeInHierarchy);
                Click(panel, "_onTakeAll");
                GameHost.Run(0.1f);
                Assert.Equal(1, Held(container, "Thatch"));
                Assert.Equal(hooks + 1, Held(container, "Hook"));
                Assert.True(trader == null);
            }
        }

        [Fact]
        public void AnNpcsBackpackShowsWhatItLacksForOtherItemsAndTakesTheOnesItNeeds()
        {
            using (new TempDataPath())
            {
                var container = PlayToTheIsland();
                ThatchToTheBackpack(container);
                var fish = Held(container, "Fish");

                // the fisherman asks for two fish in his own backpack (a backpack panel by its uid: InteractionManager
                // itself opens only ItemGiver, Exchange and LongUnlock in this version)
                var fisherman = Meet(container, "Fisherman");
                container.Resolve<InteractionManager.Transitions>().Backpack.Fire("NpcBackpack");
                GameHost.Run(0.1f);
                var inventory = Field<UIDragContainerDisplay>(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory");
                var npc = Display(Object.FindObjectOfType<UIInteractionWithItem>(), "_inventory");

                Drag(Cell(inventory, "Thatch"), npc[0]);
                GameHost.Run(0.1f);
                var missing = Object.FindObjectOfType<NoHaveItemView>();
                Assert.True(missing.gameObject.activeInHierarchy);
                Field<UISimpleButton[]>(missing, "_onCloseButtons")[0].OnPointerClick(null);
                GameHost.Run(0.5f);

                Drag(Cell(inventory, "Fish"), npc[0]);
                GameHost.Run(0.1f);
                Assert.Equal(fish - 2, Held(container, "Fish"));
                Assert.Equal(7, Held(container, "Thatch"));
                Assert.True(fisherman == null);
            }
        }

        [Fact]
        public void AQuestsSelectorSelectsItsComponentInTheInterfaceTreeUntilItIsUnregistered()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                var view = Object.FindObjectOfType<InteractableView>();

                // the HUD's belt window in the interface with a slot, found when the tree is refreshed
                var window = new GameObject("Belt", typeof(RectTransform));
                window.SetActive(false);
                typeof(InteractableWindow).GetField("_uid", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window.AddComponent<InteractableWindow>(), "Belt");
                var slot = new GameObject("Slot", typeof(RectTransform));
                var component = slot.AddComponent<InteractableComponentBelt>();
                component.SetComponentUid("Slot");
                slot.transform.SetParent(window.transform, false);
                container.InjectGameObject(window);
                window.transform.SetParent(view.transform, false);
                window.SetActive(true);
                container.Resolve<UpdateInterfaceTree>().Fire();
                GameHost.Run(0.1f);

                // a quest's selector
                container.Resolve<RegisterInteractable>().Fire("Main.Belt", "Slot");
                GameHost.Run(0.5f);
                Assert.True(component.IsSelected);
                var selecter = Object.FindObjectOfType<InteractableSelecter>();
                Assert.True(selecter.gameObject.activeInHierarchy);

                container.Resolve<UnregisterInteractable>().Fire("Main.Belt", "Slot");
                GameHost.Run(0.5f);
                Assert.False(component.IsSelected);
            }
        }
    }
}
