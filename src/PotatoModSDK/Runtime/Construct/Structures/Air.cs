/*
 * Bit flags for ground, wall and the nine cells of a 3x3 grid, each a distinct power of two so
 * they can be combined; e.g. Ground | Top is 0x0005.
 */
namespace Construct
{
    public enum Air
    {
        Ground          = 0x0001,

        TopLeft         = 0x0002,
        Top             = 0x0004,
        TopRight        = 0x0008,

        Left            = 0x0010,
        Center          = 0x0020,
        Right           = 0x0040,

        BottomLeft      = 0x0080,
        Bottom          = 0x0100,
        BottomRight     = 0x0200,

        Wall            = 0x0400,
	}
}
