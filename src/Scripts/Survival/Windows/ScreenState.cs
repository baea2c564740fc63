/*
 * Eight screen states, with None first and so the default.
 */
namespace Survival.Windows
{
    public enum ScreenState
    {
        None,
        Start,
        Opening,
        Game,
        Map,
        Pause,
        Backpack,
        Crafting
    }
}
