namespace Survival.Views.Panels
{
    // The Christmas station's window: a manufacture with input and output, shown as the manufacture's.
    public class UIChristmasPanel : UIManufacturePanel
    {
    }
}
