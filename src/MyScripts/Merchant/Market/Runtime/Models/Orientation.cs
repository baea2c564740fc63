/*
 * Internal four-way direction: left, right, up or down.
 */
namespace DefaultNamespace
{
    internal enum Orientation
    {
        Left,
        Right,
        Up,
        Down
    }
}
