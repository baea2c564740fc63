/*
 * Collector panel that reuses UIFabricPanel unchanged and adds no members.
 */
namespace Survival.Views.UIPanels
{
    public class UICollectorPanel : UIFabricPanel
    {
    }
}
