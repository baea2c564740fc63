using System.Reflection;
using Containers.Models;
using Host;
using InteractableDescription.Views;
using Save.Models;
using Survival.Controllers;
using Survival.Signals;
using Survival.Widgets;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests.Inventory
{
    public class DescriptionsTests
    {
        // DescriptionManager's item window (ItemDescriptionView) injects HudControlsManager, which the HUD builds.
        [Fact]
        public void ATappedItemInTheBackpackShowsItsDescription()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                container.Resolve<PlayerManager>().SaveData(new PlayerJson {Name = "Raft"});
                var fish = new Cell();
                fish.Put(container.Resolve<Items>().Get("Fish"), 3);
                container.Resolve<AddItemGroup>().Fire(new InventoryObserver.Data {Cells = new[] {fish}});
                container.Resolve<HudControlsManager.Transitions>().Backpack.Fire("InventoryInfoNEW");
                GameHost.Run(0.1f);

                var cell = ((UIDragContainerDisplay)typeof(UIInventoryPanelExtendable).GetField("_inventory", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(Object.FindObjectOfType<UIInventoryPanelExtendable>())).Cells[0];
                cell.OnPointerDown(new PointerEventData(null));
                cell.GetComponent<ItemObjectDescription>().OnPointerClick(new PointerEventData(null));
                GameHost.Run(0.1f);
                var view = Object.FindObjectOfType<ItemDescriptionView>();
                Assert.True(view.gameObject.activeInHierarchy);
                var item = (ItemDescription)typeof(ItemDescriptionView).GetField("_itemDescription", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                Assert.True(item.gameObject.activeInHierarchy);
            }
        }
    }
}
