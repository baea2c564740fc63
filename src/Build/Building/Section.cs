/*
 * Serializable grid section holding its cell, height, orientation, element, world position, angle
 * and level. Ground lists children at the same height, Wall and Center list ground cells two
 * heights up, and the Support methods list center, wall or ground cells two heights down or at the
 * same height. Each child pairs a cell with the placement kind expected there.
 */
using UnityEngine;
using System;

namespace Construct.Model
{
  [System.Serializable]
  public class Section
  {
    private const Air _wallAir = Air.Wall;
    private const Air _centerAir = Air.Center;
    private const Air _groundAir = Air.Ground;

    public string Uid;
    public string Element;
    public int X;
    public int Y;
    public int Z;
    public Vector3 Position;
    public int Level;
    public int Angle;
    public Air Orientation;

    public Section()
    {
      Uid = Guid.NewGuid().ToString();
    }

    public Section(Location location, Air orientation, string element, Vector3 position, Quaternion rotation)
    {
      Uid = Guid.NewGuid().ToString();
      X = location.X;
      Y = location.Y;
      Z = location.Z;
      Orientation = orientation;
      Element = element;
      // The cast truncates the yaw. Wall and SupportWall test only for exactly 0 or 180 and treat
      // every other value as the Y-axis case.
      Angle = (int) rotation.eulerAngles.y;
      Position = position;
    }

    public void GenerateGuid()
    {
      Uid = Guid.NewGuid().ToString();
    }

    public SectionChild[] Ground()
    {
      SectionChild child = CenterChild(X, Y, Z);
      SectionChild wall1 = WallChild(X + 1, Y, Z);
      SectionChild wall2 = WallChild(X - 1, Y, Z);
      SectionChild wall3 = WallChild(X, Y + 1, Z);
      SectionChild wall4 = WallChild(X, Y - 1, Z);
      return new[] { child, wall1, wall2, wall3, wall4 };
    }

    /// <summary>
    /// Two ground cells at Z+2, one unit to either side along X for angles 0 and 180, and along Y
    /// otherwise.
    /// </summary>
    public SectionChild[] Wall()
    {
      var upper = Z + 2;
      return Angle == 0 || Angle == 180
        ? new[] { GroundChild(X + 1, Y, upper), GroundChild(X - 1, Y, upper) }
        : new[] { GroundChild(X, Y + 1, upper), GroundChild(X, Y - 1, upper) };
    }

    /// <summary>
    /// 25 ground cells at Z+2 in a 5 by 5 lattice from X-4 to X+4 and Y-4 to Y+4; each row adds 8
    /// to diffX, and the line after the row subtracts it again.
    /// </summary>
    public SectionChild[] Center()
    {
      var result = new SectionChild[25];
      var diffX = X - 4;
      var diffY = Y - 4;
      var upper = Z + 2;
      int index = 0;
      for (int i = 0; i < 5; i++)
      {
        for (int j = 0; j < 5; j++)
        {
          result[index++] = GroundChild(diffX, diffY, upper);
          if (j < 4)
          {
            diffX += 2;
          }
        }
        diffY += 2;
        diffX -= 8;
      }
      return result;
    }

    /// <summary>
    /// The same lattice as Center but made of center cells at Z-2, plus the four walls one unit
    /// away, for 29 entries.
    /// </summary>
    public SectionChild[] SupportGround()
    {
      var step = 5;
      var size = step * step + 4;
      var result = new SectionChild[size];
      var lower = Z - 2;
      var diffX = X - (step - 1);
      var diffY = Y - (step - 1);
      var index = 0;
      for (int i = 0; i < step; i++)
      {
        for (int j = 0; j < step; j++)
        {
          result[index++] = CenterChild(diffX, diffY, lower);
          if (j < step - 1)
          {
            diffX += 2;
          }
        }
        diffY += 2;
        diffX -= 8;
      }

      result[size - 4] = WallChild(X + 1, Y, lower);
      result[size - 3] = WallChild(X - 1, Y, lower);
      result[size - 2] = WallChild(X, Y + 1, lower);
      result[size - 1] = WallChild(X, Y - 1, lower);
      return result;
    }

    /// <summary>
    /// A 3 by 3 block of center cells two units apart plus the four adjacent walls, all at Z-2, for
    /// 13 entries.
    /// </summary>
    public SectionChild[] SupportAir()
    {
      var result = new SectionChild[13];
      var lower = Z - 2;
      result[0] = CenterChild(X, Y, lower);
      result[1] = CenterChild(X + 2, Y, lower);
      result[2] = CenterChild(X - 2, Y, lower);
      result[3] = CenterChild(X, Y + 2, lower);
      result[4] = CenterChild(X, Y - 2, lower);
      result[5] = CenterChild(X + 2, Y + 2, lower);
      result[6] = CenterChild(X - 2, Y + 2, lower);
      result[7] = CenterChild(X - 2, Y - 2, lower);
      result[8] = CenterChild(X + 2, Y - 2, lower);
      result[9] = WallChild(X + 1, Y, lower);
      result[10] = WallChild(X - 1, Y, lower);
      result[11] = WallChild(X, Y + 1, lower);
      result[12] = WallChild(X, Y - 1, lower);

      return result;
    }

    public SectionChild[] SupportWall()
    {
      return Angle == 0 || Angle == 180
        ? new[] { GroundChild(X + 1, Y, Z), GroundChild(X - 1, Y, Z) }
        : new[] { GroundChild(X, Y + 1, Z), GroundChild(X, Y - 1, Z) };
    }

    public SectionChild[] SupportBarrle()
    {
      return new[] { GroundChild(X, Y, Z) };
    }

    private SectionChild CenterChild(int x, int y, int z)
    {
      return new SectionChild(x, y, z, _centerAir);
    }

    private SectionChild WallChild(int x, int y, int z)
    {
      return new SectionChild(x, y, z, _wallAir);
    }

    private SectionChild GroundChild(int x, int y, int z)
    {
      return new SectionChild(x, y, z, _groundAir);
    }
  }
}
