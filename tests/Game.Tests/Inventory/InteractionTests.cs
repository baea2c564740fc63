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

namespace Game.Tests.Inventory
{
    public class InteractionTests
    {
        // An interaction object on an island, awake from the start, as the island's prefab holds it; its marker is clicked.
        private static InteractionObjectComponent Awake(DiContainer container, string uid)
        {
            Marker marker = null;
            container.Resolve<ListenMarker>().Listen(m => marker = m);
            var go = new GameObject(uid);
            go.SetActive(false);
            var component = go.AddComponent<InteractionObjectComponent>();
            component.Uid = uid;
            component.MarkerPosition = go.transform;
            typeof(InteractionObjectComponent).GetField("_enableOnStart", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, true);
            container.InjectGameObject(go);
            go.SetActive(true);
            GameHost.Run(0.1f);
            Assert.Equal(uid, marker.Uid);
            var panel = Field<Dictionary<string, UIMarkerPanel>>(Object.FindObjectOfType<UIHudMarkerView>(true), "_objects")[uid];
            panel.GetComponent<UISimpleButton>().OnPointerClick(null);
            GameHost.Run(1f);
            return component;
        }

        [Fact]
        public void AnObjectThatGivesShowsItsMarkerWhoseClickOpensItsGiftAndTakingItEndsTheInteraction()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                var component = Awake(container, "Fisherman");
                var panel = Object.FindObjectOfType<UIDropContainerPanel>();
                Assert.True(panel.gameObject.activeInHierarchy);

                Click(panel, "_onTakeAll");
                GameHost.Run(0.1f);
                var backpack = container.ResolveId<IStorage>("backpack");
                Assert.Equal(2, backpack.Cells.Where(c => c.Thing != null && c.Thing.Uid.Uid == "Fish").Sum(c => c.Quantity));
                Assert.True(component == null);
                Assert.Empty(container.Resolve<InteractionManager>().MyComponents);
            }
        }

        [Fact]
        public void ALockOpensWithItsItemsDraggedIntoItAndPaysDublons()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                var thatch = new Cell();
                thatch.Put(container.Resolve<Items>().Get("Thatch"), 4);
                container.Resolve<AddItemGroup>().Fire(new InventoryObserver.Data {Cells = new[] {thatch}});
                var dublons = container.Resolve<PlayerManager>().GetPlayerJson().Dublon;

                Awake(container, "Gate");
                var panel = Object.FindObjectOfType<UILongUnlockPanel>();
                Assert.True(panel.gameObject.activeInHierarchy);
                var inventory = ((UIDragContainerDisplay)typeof(UIInventoryPanelExtendable).GetField("_inventory", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(Object.FindObjectOfType<UIInventoryPanelExtendable>())).Cells;
                var lockCells = ((LockContainerDisplay)typeof(UILongUnlockPanel).GetField("_container", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).Cells;

                inventory[0].OnPointerDown(new PointerEventData(null));
                inventory[0].OnBeginDrag(new PointerEventData(null));
                inventory[0].OnEndDrag(new PointerEventData(null) {pointerEnter = lockCells[0].gameObject});
                var backpack = container.ResolveId<IStorage>("backpack");
                Assert.Equal(1, backpack.Cells[0].Quantity);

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
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                var belt = container.ResolveId<IStorage>("belt");
                container.Resolve<AddItem>().Fire("Thatch", 2);

                var trader = Awake(container, "Trader");
                var panel = Object.FindObjectOfType<UIUnknownContainer>();
                Assert.True(panel.gameObject.activeInHierarchy);
                Click(panel, "_onTakeAll");
                GameHost.Run(0.1f);
                Assert.Equal(2, belt.Cells[1].Quantity); // after the start ingredients' hook
                Assert.NotNull(trader);
                // what is missing is offered for sale; the player closes the offer
                var offer = Object.FindObjectOfType<UIItemPurchseWithVideoPopup>();
                Assert.True(offer.gameObject.activeInHierarchy);
                Click(offer, "_closeButton");
                GameHost.Run(0.5f);

                container.Resolve<AddItem>().Fire("Thatch", 2);
                Click(panel, "_onTakeAll");
                GameHost.Run(0.1f);
                var all = belt.Cells.Concat(container.ResolveId<IStorage>("backpack").Cells).Where(c => c.Thing != null).ToList();
                Assert.Equal(1, all.Where(c => c.Thing.Uid.Uid == "Thatch").Sum(c => c.Quantity));
                Assert.Equal(2, all.Where(c => c.Thing.Uid.Uid == "Hook").Sum(c => c.Quantity)); // and the start ingredients' one
                Assert.True(trader == null);
            }
        }

        [Fact]
        public void AnNpcsBackpackShowsWhatItLacksForOtherItemsAndTakesTheOnesItNeeds()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                var items = container.Resolve<Items>();
                var thatch = new Cell();
                thatch.Put(items.Get("Thatch"), 3);
                var fish = new Cell();
                fish.Put(items.Get("Fish"), 2);
                container.Resolve<AddItemGroup>().Fire(new InventoryObserver.Data {Cells = new[] {thatch, fish}});

                // the fisherman asks for two fish in his own backpack (a backpack panel by its uid: InteractionManager
                // itself opens only ItemGiver, Exchange and LongUnlock in this version)
                var fisherman = Awake(container, "Fisherman");
                container.Resolve<InteractionManager.Transitions>().Backpack.Fire("NpcBackpack");
                GameHost.Run(0.1f);
                var inventory = Display(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory");
                var npc = Display(Object.FindObjectOfType<UIInteractionWithItem>(), "_inventory");

                Drag(inventory[0], npc[0]);
                GameHost.Run(0.1f);
                var missing = Object.FindObjectOfType<NoHaveItemView>();
                Assert.True(missing.gameObject.activeInHierarchy);
                Field<UISimpleButton[]>(missing, "_onCloseButtons")[0].OnPointerClick(null);
                GameHost.Run(0.5f);

                Drag(inventory[1], npc[0]);
                GameHost.Run(0.1f);
                var backpack = container.ResolveId<IStorage>("backpack");
                Assert.DoesNotContain(backpack.Cells, c => c.Thing != null && c.Thing.Uid.Uid == "Fish");
                Assert.Equal(3, backpack.Cells.Where(c => c.Thing != null && c.Thing.Uid.Uid == "Thatch").Sum(c => c.Quantity));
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
