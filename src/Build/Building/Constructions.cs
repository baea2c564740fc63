/*
 * Asset listing the construction definitions, with lookups by uid and a step that links each
 * upgrade ingredient to its item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Survival.Models;
using Things.Models;

namespace Construct.Model
{
  [CreateAssetMenu(fileName = "Construcions", menuName = "Survival/Constructions")]
  public class Constructions : DownloadableScriptableObject
  {
    [SerializeField]
    private Construction[] _list;

    public Construction[] List
    {
      get { return _list; }
    }

    /// <summary>
    /// SingleOrDefault returns null when no uid matches and throws when more than one does.
    /// </summary>
    public Construction Find(string uid)
    {
      return _list.SingleOrDefault(x => x.Uid == uid);
    }

    public bool FindSafe(string uid, out Construction construction)
    {
      construction = _list.SingleOrDefault(x => x.Uid == uid);
      return construction != null;
    }

    public void Sort()
    {
      _list = _list.OrderBy(x => x.Uid).ToArray();
    }

    /// <summary>
    /// Fills each ingredient's Item from items, looked up by its Thing, so it has to run before
    /// those items are read.
    /// </summary>
    public void Initialize(Items items)
    {
      foreach (var construction in _list)
      {
        foreach (var upgrade in construction.Upgrades)
        {
          foreach (var ingredient in upgrade.Ingredients)
          {
            ingredient.Item = items.Get(ingredient.Thing);
          }
        }
      }
    }
  }
}
