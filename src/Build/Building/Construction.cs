/*
 * Serializable definition of one buildable type: its uid, placement and section types, kind,
 * upgrade levels with their ingredients, a prefab per level, and a scale.
 */
using System;
using Acme.Helpers;
using Things.Models;
using UnityEngine;

namespace Construct.Model
{
  [Serializable]
  public class Construction
  {
    public enum ConstructionKind
    {
      Structure,
      HighStructure
    }

    public string Uid;
    [EnumFlagsList]
    public Air Placement;
    public SectionType SectionType;
    public SectionType SupprotType;
    [SerializeField]
    private ConstructionKind _kind;
    public Upgrade[] Upgrades;
    [SerializeField]
    private GameObject[] _prefabs;
    public float Scale = 1;

    public ConstructionKind Kind
    {
      get { return _kind; }
    }


    [Serializable]
    public class Upgrade
    {
      public int Level;
      public Ingredient[] Ingredients;
      public string Icon;
    }

    public int MaxLevel
    {
      get { return Upgrades.Length; }
    }

    /// <summary>
    /// A level past the last prefab reuses the final one: with three prefabs, level 5 returns index
    /// 2.
    /// </summary>
    public GameObject Prefab(int level)
    {
      return level < _prefabs.Length ? _prefabs[level] : _prefabs[_prefabs.Length - 1];
    }

    /// <summary>
    /// The new section takes Placement as its orientation and gets a fresh uid from the Section
    /// constructor.
    /// </summary>
    public Section GetSection(Location location, int angle = 0)
    {
      return new Section()
      {
        X = location.X,
        Y = location.Y,
        Z = location.Z,
        Orientation = Placement,
        Angle = angle
      };
    }
  }
}
