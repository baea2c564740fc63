/*
 * An immutable grid position with an orientation, convertible to a world position and comparable
 * to a Section.
 */
using UnityEngine;

namespace Construct.Model
{
  public class SectionChild
  {
    public readonly int X;
    public readonly int Y;
    public readonly int Z;
    public readonly Air Orientation;

    public SectionChild(int x, int y, int z, Air orientation)
    {
      X = x;
      Y = y;
      Z = z;
      Orientation = orientation;
    }

    public SectionChild(Location location, Air orientation) : this(location.X, location.Y, location.Z, orientation)
    {
    }

    public Vector3 Position
    {
      // Recomputed through Coordinates.ToWorld on every read.
      get { return Coordinates.ToWorld(this); }
    }

    /// <summary>
    /// Despite its name, this returns a bool that is true only when all three coordinates and the
    /// orientation match; it does not produce an ordering.
    /// </summary>
    public bool CompareTo(Section section)
    {
      return section.X == X && section.Y == Y && section.Z == Z && section.Orientation == Orientation;
    }
  }
}
