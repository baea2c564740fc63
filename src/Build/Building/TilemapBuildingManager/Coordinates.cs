/*
 * Converts between world positions and integer grid locations whose unit is half a cell, and
 * supplies build rotations. Grid X and Y are shifted by Width and Length, and grid Z is the
 * height. A rotation index, advanced by the RotateBuilding signal, picks among four yaws for a
 * platform cell or two for a wall cell.
 */
using UnityEngine;
using Construct.Replace.Signals;

namespace Construct.Model
{
  public class Coordinates
  {
    [System.Serializable]
    public class Settings
    {
      public int Width = 15;
      public int Length = 15;
      public float CellWidth = 1;
      public float CellLength = 1;
      public float CellHeight = 2;
    }

    private readonly Settings _settings;
    private const float m = 0.5f;
    private int _index;
    private readonly Quaternion[] _wallRotations1 = new Quaternion[] { Quaternion.identity, Quaternion.Euler(0, 180, 0) };
    private readonly Quaternion[] _wallRotations2 = new Quaternion[] { Quaternion.Euler(0, 90, 0), Quaternion.Euler(0, 270, 0) };
    private readonly Quaternion[] _rotations = new Quaternion[] {
      Quaternion.identity,
      Quaternion.Euler(0, 90, 0),
      Quaternion.Euler(0, 180, 0),
      Quaternion.Euler(0, 270, 0)
    };

    /// <summary>
    /// Static copies used by ToWorld. Each constructor overwrites them, so the most recently built
    /// instance decides their values, and ToWorld returns zero until one has been built.
    /// </summary>
    private static float _cellHeigth;
    private static float _cellWidth;
    private static float _cellLength;
    private static float _length;
    private static float _width;

    public Coordinates(Settings settings, ReplaceSignals replaceSignals)
    {
      _settings = settings;
      replaceSignals.RotateBuilding.Listen(Rotate);
      _cellWidth = _settings.CellWidth * m;
      _cellHeigth = _settings.CellHeight * m;
      _cellLength = _settings.CellLength * m;
      _width = _settings.Width;
      _length = _settings.Length;
    }

    public Vector3 ToPosition(Vector3 location)
    {
      return new Vector3(
        Mathf.Round(location.x / (_settings.CellWidth * m)) * (_settings.CellWidth * m),
        Mathf.Floor(location.y / (_settings.CellHeight * m)) * (_settings.CellHeight * m),
        Mathf.Round(location.z / (_settings.CellLength * m)) * (_settings.CellLength * m));
    }

    /// <summary>
    /// Reverses the grid offset: with defaults, grid X 19 maps to world x (19 - 15) * 0.5 = 2.
    /// </summary>
    public static Vector3 ToWorld(SectionChild location)
    {
      float y = location.Z * _cellHeigth;
      float x = (location.X - _width) * _cellWidth;
      float z = (location.Y - _length) * _cellLength;
      return new Vector3(x, y, z);
    }

    /// <summary>
    /// With defaults, world (2, 3, 0.4) gives Location(19, 15, 3): x and height round, and z
    /// floors.
    /// </summary>
    public Location ToGrid(Vector3 position)
    {
      int y = (int) Mathf.Round(position.y / (_settings.CellHeight * m));
      int x = (int) Mathf.Round(position.x / (_settings.CellWidth * m)) + _settings.Width;
      int z = (int) Mathf.Floor(position.z / (_settings.CellLength * m)) + _settings.Length;
      return new Location(x, z, y);
    }

    /// <summary>
    /// Snaps to whole cells rather than half cells.
    /// </summary>
    public Vector3 Floor(Vector3 position)
    {
      position.x = Mathf.Round(position.x / _settings.CellWidth) * _settings.CellWidth;
      position.y = Mathf.Floor(position.y / _settings.CellHeight) * _settings.CellHeight;
      position.z = Mathf.Round(position.z / _settings.CellLength) * _settings.CellLength;
      return position;
    }

    public Vector3 Ceil(Vector3 position)
    {
      return Floor(position) + new Vector3(0, _settings.CellHeight, 0);
    }

    /// <summary>
    /// After three rotations, a platform cell uses 270, a wall cell with even X and odd Y uses 180,
    /// and any other wall cell uses 270.
    /// </summary>
    public Quaternion Orientation(Location position)
    {
      if (!IsWall(position))
      {
        return GetQuaternion(_rotations);
      }

      if (position.X % 2 == 0 && Mathf.Abs(position.Y % 2) == 1)
      {
        return GetQuaternion(_wallRotations1);
      }

      return GetQuaternion(_wallRotations2);
      
    }

    private int GetIndex(int length)
    {
      return _index % length;
    }

    private void Rotate()
    {
      _index++;
    }

    private Quaternion GetQuaternion(Quaternion[] array)
    {
      return array[GetIndex(array.Length)];
    }

    public bool IsPlatform(Location position)
    {
      return Mathf.Abs(position.X % 2) == 1 && Mathf.Abs(position.Y % 2) == 1;
    }

    /// <summary>
    /// Mathf.Abs makes a negative odd value, whose C# remainder is -1, count as odd.
    /// </summary>
    public bool IsWall(Location position)
    {
      return (position.X % 2 == 0 && Mathf.Abs(position.Y) % 2 == 1) || (Mathf.Abs(position.X) % 2 == 1 && position.Y % 2 == 0);
    }
  }
}
