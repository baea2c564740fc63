/*
 * Plays to island 1.1 and meets its characters through their HUD markers. The Fisherman's gift is
 * taken and ends him. The Gate's lock is fed thatch by drag and pays 5 dublons. The Trader offers
 * to sell the thatch that is then lacking, and trades his offer for held items. A last test builds
 * an interface window tree by hand and checks how it selects its components. Held sums an item
 * over belt and backpack, so results do not depend on where the items sit.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Containers;
using Host;
using InteractableInterface.Models;
using InteractableInterface.StandartView;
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
using UnityEngine.StandIn;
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
            // The component is found before the tap, so callers can later test the returned
            // reference against null once it is destroyed.
            var component = Object.FindObjectsOfType<InteractionObjectComponent>().Single(i => i.Uid == uid);
            // Character markers are matched by SupportUid, the character's uid, not by an instance
            // id as box markers are.
            Tap(World.WorldTests.Markers().Single(m => m.SupportUid == uid));
            // Runs 0.7 s so that the panel the tap opens is in place before the caller looks for
            // it.
            GameHost.Run(0.7f);
            return component;
        }

        /// <summary>
        /// Sums quantities over both storages, giving 0 when none is held: 1 fish on the belt and 2
        /// in the backpack give 3.
        /// </summary>
        private static int Held(DiContainer container, string uid) => new[] {"belt", "backpack"}.SelectMany(id => container.ResolveId<IStorage>(id).Cells)
            .Where(c => c.Thing != null && c.Thing.Uid.Uid == uid).Sum(c => c.Quantity);

        // The inventory display's cell that holds the item.
        private static UIDragItemCell Cell(UIDragContainerDisplay display, string uid) =>
            display.Cells[System.Array.FindIndex(Field<IStorage>(display, "_storage").Cells, c => c.Thing != null && c.Thing.Uid.Uid == uid)];

        [Fact]
        public void AnObjectThatGivesShowsItsMarkerWhoseClickOpensItsGiftAndTakingItEndsTheInteraction()
        {
            using (new TempDataPath())
            {
                var container = PlayToTheIsland();
                // The count is taken before the gift, so the test checks a gain of 2.
                var fish = Held(container, "Fish");
                var component = Meet(container, "Fisherman");
                var panel = Object.FindObjectOfType<UIDropContainerPanel>();
                Assert.True(panel.gameObject.activeInHierarchy);

                Click(panel, "_onTakeAll");
                GameHost.Run(0.1f);
                Assert.Equal(fish + 2, Held(container, "Fish"));
                // The fisherman is destroyed and also dropped from the InteractionManager's list.
                Assert.True(component == null);
                Assert.DoesNotContain(container.Resolve<InteractionManager>().MyComponents, i => i.Uid == "Fisherman");
            }
        }

        [Fact]
        public void ALockOpensWithItsItemsDraggedIntoItAndPaysDublonsAndTheTraderThenOffersTheThatchHeLacks()
        {
            using (new TempDataPath())
            {
                var container = PlayToTheIsland();
                Crafting.CraftingTests.ToBackpack(container, "Thatch"); // the panels' inventory shows the backpack
                // The balance is read before the unlock so the payment can be checked as a
                // difference.
                var dublons = container.Resolve<PlayerManager>().GetPlayerJson().Dublon;

                Meet(container, "Gate");
                var panel = Object.FindObjectOfType<UILongUnlockPanel>();
                Assert.True(panel.gameObject.activeInHierarchy);
                // Both displays are private fields, read by name.
                var inventory = Field<UIDragContainerDisplay>(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory");
                var lockCells = Field<LockContainerDisplay>(panel, "_container").Cells;

                var thatch = Cell(inventory, "Thatch");
                // The drag is sent as press, begin and end. The drop target is taken from
                // pointerEnter on the end event, here the lock's first cell. Afterwards one thatch
                // is still held.
                thatch.OnPointerDown(new PointerEventData(null));
                thatch.OnBeginDrag(new PointerEventData(null));
                thatch.OnEndDrag(new PointerEventData(null) {pointerEnter = lockCells[0].gameObject});
                Assert.Equal(1, Held(container, "Thatch"));

                // The unlock button pays 5 dublons once the lock holds its items.
                Click(panel, "_button");
                GameHost.Run(0.1f);
                Assert.Equal(dublons + 5, container.Resolve<PlayerManager>().GetPlayerJson().Dublon);

                // the trader then lacks two of his three thatch: their purchase is offered (its coins button hidden, its video never loaded), and closed
                var trader = Meet(container, "Trader");
                // Take-all at the Trader opens a purchase popup instead of trading, since too
                // little thatch is held.
                Click(Object.FindObjectOfType<UIUnknownContainer>(), "_onTakeAll");
                GameHost.Run(0.1f);
                var purchase = Object.FindObjectOfType<UIItemPurchseWithVideoPopup>();
                Assert.True(purchase.gameObject.activeInHierarchy);
                // The popup's cost text reads "2".
                Assert.Equal("2", Field<UnityEngine.UI.Text>(purchase, "_cost").text);
                Click(purchase, "_closeButton");
                GameHost.Run(0.5f);
                // Closing the popup buys nothing: one thatch is still held and the trader stays.
                Assert.Equal(1, Held(container, "Thatch"));
                Assert.False(trader == null);
            }
        }

        [Fact]
        public void AnUnknownContainerTradesItsOfferForTheItemsItAsksForOnceTheyAreHeld()
        {
            using (new TempDataPath())
            {
                var container = PlayToTheIsland();
                // Here no thatch went into the gate, so the trade can go through.
                var hooks = Held(container, "Hook");

                var trader = Meet(container, "Trader");
                var panel = Object.FindObjectOfType<UIUnknownContainer>();
                Assert.True(panel.gameObject.activeInHierarchy);
                Click(panel, "_onTakeAll");
                GameHost.Run(0.1f);
                // The trade takes the thatch asked for, leaving 1, and gives one hook in return.
                Assert.Equal(1, Held(container, "Thatch"));
                Assert.Equal(hooks + 1, Held(container, "Hook"));
                Assert.True(trader == null);
            }
        }

        // A rule of the interface tree (nothing in the game fires RegisterInteractable): a window's component, once asked for, is selected while active.
        [Fact]
        public void AWindowOfTheInterfaceTreeSelectsTheActiveComponentAskedForUntilItIsRemoved()
        {
            // The tree is built from plain objects, so the engine starts reset.
            Engine.Reset();
            var main = new GameObject("Main", typeof(RectTransform));
            // JsonUtility writes the window's private _uid field directly.
            JsonUtility.FromJsonOverwrite("{\"_uid\":\"Main\"}", main.AddComponent<InteractableWindow>());
            var belt = new GameObject("Belt", typeof(RectTransform));
            JsonUtility.FromJsonOverwrite("{\"_uid\":\"Belt\"}", belt.AddComponent<InteractableWindow>());
            // The hierarchy is Main > Belt > Slot, and the window path follows it.
            belt.transform.SetParent(main.transform, false);
            var slot = new GameObject("Slot", typeof(RectTransform));
            slot.AddComponent<InteractableComponentBelt>().SetComponentUid("Slot");
            slot.transform.SetParent(belt.transform, false);

            // The tree is rooted at Main, with an empty string and a callback that does nothing.
            var tree = new WindowData(main.transform, string.Empty, (path, uid) => { });
            var window = tree.GetWindow("Belt");
            // The path joins the uids from the root down with dots.
            Assert.Equal("Main.Belt", window.WindowPath);
            // Nothing is selected until a component uid is asked for.
            Assert.Null(window.SelectComponent());
            window.AddSelectedComponent("Slot");
            Assert.Same(slot.transform, window.SelectComponent().Transform);
            // The tree reports the window holding a selection as its selected window.
            Assert.Same(window, tree.GetSelectedWindow());
            slot.SetActive(false);
            // An inactive component is not selected, even though it was asked for.
            Assert.Null(window.SelectComponent());
            slot.SetActive(true);
            window.RemoveSelectedComponent("Slot");
            // Once its uid is removed, the reactivated slot is no longer selected.
            Assert.Null(window.SelectComponent());
        }
    }
}
