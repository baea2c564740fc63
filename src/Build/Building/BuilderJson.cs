/*
 * Serializable wrapper that holds a list of sections as one object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construct.Model
{
  [System.Serializable]
  public class BuilderJson
  {
    public List<Section> Sections = new List<Section>();
  }
}
