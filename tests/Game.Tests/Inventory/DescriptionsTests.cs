/*
 * Opens the backpack from the HUD and taps the first belt cell. It then checks that the item
 * description window and its inner description are both active.
 */
using Host;
using InteractableDescription.Views;
using Survival.Widgets;
using UnityEngine.EventSystems;
using Xunit;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Zenject;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;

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
                var container = Quests.QuestsTests.StartGame();
                Click(container.Resolve<UIHudControlsPanel>(), "_backpackButton");
                GameHost.Run(0.1f);

                var cell = Display(Object.FindObjectOfType<UIInventoryInfoPanelNEW>(), "_itemsLeft")[0]; // the start's hook on the belt
                // The press goes to the cell and the click to its ItemObjectDescription component,
                // as a tap would deliver them. A frame is run before the window is looked up.
                cell.OnPointerDown(new PointerEventData(null));
                cell.GetComponent<ItemObjectDescription>().OnPointerClick(new PointerEventData(null));
                GameHost.Run(0.1f);
                var view = Object.FindObjectOfType<ItemDescriptionView>();
                Assert.True(view.gameObject.activeInHierarchy);
                // Field reads the view's private field by name.
                var item = Field<ItemDescription>(view, "_itemDescription");
                Assert.True(item.gameObject.activeInHierarchy);
            }
        }
    }
}
