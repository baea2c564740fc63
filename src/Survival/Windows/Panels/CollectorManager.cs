/*
 * Hands every constructor dependency to the fabric manager base unchanged; the only addition is a
 * Uid of "Collector", declared with new rather than override.
 */
using Acme.Analytics;
using Acme.Localization.Controllers;
using Containers.Controllers;
using DefaultNamespace;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;

namespace Survival.Windows.Panels
{
    public class CollectorManager : FabricManager, IBackpack
    {
        public CollectorManager(UICollectorPanel view, SelectionManager selection, AdvertiseShow advertise,
            StationManager stations, LocalizationManager localization, AnalyticsManager analytics,
            StackContainer container, UIDragItem dragItem, TestAdvSwitch advSwitch)
            : base(view, selection, advertise, stations, localization, analytics, container, dragItem, advSwitch)
        {
        }

        public new string Uid => "Collector";
    }
}
