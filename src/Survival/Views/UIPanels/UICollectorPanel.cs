namespace Survival.Views.UIPanels
{
    // The collector station's window: an output-only station, shown as the fabric's.
    public class UICollectorPanel : UIFabricPanel
    {
    }
}
