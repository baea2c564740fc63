/*
 * Scene component that holds the Section it represents and exposes that section's uid, element and
 * level.
 */
using UnityEngine;

namespace Construct.Model
{
  public class ConstructionInstance : MonoBehaviour
  {
    [SerializeField]
    private Section _section;

    public string Uid { get {
      return _section.Uid;
    } }

    public string Element { get {
      return _section.Element;
    } }

    public Section Section
    {
      get { return _section; }
    }

    public ConstructionInstance Set(Section section)
    {
      _section = section;
      return this;
    }

    public void Destory()
    {
      GameObject.Destroy(gameObject);
    }

    public void LevelUp()
    {
      _section.Level = _section.Level + 1;
    }

    /// <summary>
    /// The stored level starts at zero, and this reports it one higher, so a section with Level 0
    /// shows level 1.
    /// </summary>
    public int Level { get
    {
      return _section.Level + 1;
    } }
  }
}
