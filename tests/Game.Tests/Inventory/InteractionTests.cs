using System.Linq;
using System.Reflection;
using Containers;
using Host;
using InteractionObjects;
using Markers.Models;
using Markers.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests.Inventory
{
    public class InteractionTests
    {
        private static void Click(object view, string button) =>
            ((UISimpleButton)view.GetType().GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).OnPointerClick(null);

        [Fact]
        public void AnObjectThatGivesShowsItsMarkerWhoseClickOpensItsGiftAndTakingItEndsTheInteraction()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                Marker marker = null;
                container.Resolve<ListenMarker>().Listen(m => marker = m);

                // a fisherman on an island, awake from the start, as the island's prefab holds him
                var fisherman = new GameObject("Fisherman");
                fisherman.SetActive(false);
                var component = fisherman.AddComponent<InteractionObjectComponent>();
                component.Uid = "Fisherman";
                component.MarkerPosition = fisherman.transform;
                typeof(InteractionObjectComponent).GetField("_enableOnStart", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, true);
                container.InjectGameObject(fisherman);
                fisherman.SetActive(true);
                GameHost.Run(0.1f);
                Assert.Equal("Fisherman", marker.Uid);

                marker.OnClick();
                GameHost.Run(1f);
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
    }
}
