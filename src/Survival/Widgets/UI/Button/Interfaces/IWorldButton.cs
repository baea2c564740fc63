/*
 * Declares one member, OnClick, which takes no arguments and returns nothing.
 */
namespace Survival.Widgets.UI.Button.Interfaces
{
    public interface IWorldButton
    {
        void OnClick();
    }
}
