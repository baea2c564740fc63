/*
 * Gesture options: None or SwipeDown.
 */
namespace LunarConsolePlugin
{
    public enum Gesture
    {
        None,

        SwipeDown
    }
}
