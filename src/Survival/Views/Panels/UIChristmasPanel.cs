/*
 * Christmas panel that reuses UIManufacturePanel unchanged and adds no members.
 */
namespace Survival.Views.Panels
{
    public class UIChristmasPanel : UIManufacturePanel
    {
    }
}
