/*
 * A serializable integer 3D location with component-wise operators.
 */
namespace Construct.Model
{
  [System.Serializable]
  public struct Location
  {
    public int X;
    public int Y;
    public int Z;

    public Location(int x, int y, int z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    /// <summary>
    /// Each axis is added separately, so (1,2,3) + (4,5,6) gives (5,7,9).
    /// </summary>
    public static Location operator +(Location a, Location b)
    {
      return new Location(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }

    public static Location operator -(Location a, Location b)
    {
      return new Location(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }

    /// <summary>
    /// Each axis is scaled by k, so (1,-2,3) * 2 gives (2,-4,6). Int arithmetic is unchecked by
    /// default, so overflow wraps around.
    /// </summary>
    public static Location operator *(Location a, int k)
    {
      return new Location(a.X * k, a.Y * k, a.Z * k);
    }
  }
}
