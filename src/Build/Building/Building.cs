/*
 * Stores placed sections grouped by grid height Z and answers occupancy queries by an exact match
 * on X, Y, Z and orientation. A section can be added silently or with notification to registered
 * listeners, and it is removed by reference. World positions are converted with Coordinates.ToGrid
 * before lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Construct.Model
{
  public class Building
  {
    /// <summary>
    /// Keyed by Z so that a query scans only one height's list; a list is created on the first Add
    /// for its height and is kept even when it becomes empty.
    /// </summary>
    private readonly Dictionary<int, List<Section>> _sections = new Dictionary<int, List<Section>>();
    private readonly List<Action<Section>> _listeners = new List<Action<Section>>();
    private readonly Coordinates _coordinates;

    public Building(Coordinates coordinates)
    {
      _coordinates = coordinates;
    }

    public void Add(Section section)
    {
      if (_sections.ContainsKey(section.Z))
      {
        _sections[section.Z].Add(section);
      }
      else
      {
        _sections.Add(section.Z, new List<Section> { section });
      }
    }

    public Section Add(Section section, bool notify = false)
    {
      // Overload resolution picks Add(Section), the candidate without the defaulted parameter, so
      // this line does not call itself.
      Add(section);
      if (notify)
      {
        Fire(section);
      }
      return section;
    }

    /// <summary>
    /// A delegate is registered at most once, and listeners run in registration order.
    /// </summary>
    public void Listen(Action<Section> onAdd)
    {
      if (!_listeners.Contains(onAdd))
      {
        _listeners.Add(onAdd);
      }
    }

    public void Unlisten(Action<Section> onAdd)
    {
      if (_listeners.Contains(onAdd))
      {
        _listeners.Remove(onAdd);
      }
    }

    private void Fire(Section section)
    {
      foreach (Action<Section> listener in _listeners)
      {
        listener.Invoke(section);
      }
    }

    /// <summary>
    /// True only when the grid height is not negative and no section at that cell has the given
    /// orientation.
    /// </summary>
    public bool IsEmpty(Vector3 position, Air orientation)
    {
      Location local = _coordinates.ToGrid(position);

      bool result = false;

      if (_sections.ContainsKey(local.Z))
      {
        result = _sections[local.Z].Any(s => s.X == local.X && s.Y == local.Y && s.Z == local.Z && s.Orientation == orientation);
      }

      return local.Z >= 0 && result == false;
    }

    /// <summary>
    /// Checks the four cells two grid units away at the same height. Matches are filtered first by
    /// the given orientation and then by Ground, so this can be true only when the orientation is
    /// Air.Ground.
    /// </summary>
    public bool IsGroundConnected(Location local, Air orientation)
    {
      bool result = false;

      var below = new[] {
        new Location(local.X + 2, local.Y, local.Z),
        new Location(local.X - 2, local.Y, local.Z),
        new Location(local.X, local.Y + 2, local.Z),
        new Location(local.X, local.Y - 2, local.Z),
      };

      foreach (var pos in below)
      {
        if (_sections.ContainsKey(pos.Z))
        {
          var sec = _sections[pos.Z].FindAll(s => s.X == pos.X && s.Y == pos.Y && s.Z == pos.Z && s.Orientation == orientation);
          var ground = sec.FindAll(z => z.Orientation == Air.Ground);

          if (ground.Count > 0)
          {
            result = true;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Unlike the position overload, this one does not reject a negative Z, and it hands back the
    /// matching section, or null when the cell is free.
    /// </summary>
    public bool IsEmpty(SectionChild child, out Section section)
    {
      bool result = false;
      section = null;

      if (_sections.ContainsKey(child.Z))
      {
        section = _sections[child.Z].Find(s => s.X == child.X && s.Y == child.Y && s.Z == child.Z && s.Orientation == child.Orientation);
      }

      if (section == null)
      {
        result = true;
      }

      return result;
    }

    public void DebugConstructions()
    {
      foreach (KeyValuePair<int, List<Section>> items in _sections)
      {
        foreach (Section item in items.Value)
        {
          Debug.Log($"x: {item.X} y: {item.Y} z: {item.Z} element: {item.Element}");
        }
      }
    }

    public Section[] GetSectionsByAir(Air air)
    {
      List<Section> items = new List<Section>();
      foreach (KeyValuePair<int, List<Section>> item in _sections)
      {
        foreach (Section sec in item.Value)
        {
          if (sec.Orientation == air)
          {
            items.Add(sec);
          }
        }
      }
      return items.ToArray();
    }

    public void Remove(Section section)
    {
      if (_sections.ContainsKey(section.Z))
      {
        _sections[section.Z].Remove(section);
      }
    }
  }
}
