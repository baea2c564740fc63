/*
 * Creates and caches one preview per construction uid from the level-0 prefab, scaled and with its
 * colliders disabled or turned into triggers; later calls return that same object.
 */
using UnityEngine;
using System.Collections.Generic;
using ModestTree;

namespace Construct.Model
{
  public class PreviewFactory
  {
    private readonly Dictionary<string, GameObject> _meshes = new Dictionary<string, GameObject>();

    public GameObject Get(Construction construction)
    {
      if (_meshes.ContainsKey(construction.Uid))
      {
        return _meshes[construction.Uid];
      }

      var obj = GameObject.Instantiate(construction.Prefab(0));
      var colliders = obj.GetComponents<Collider>();
      colliders.ForEach(c => c.enabled = false);

      obj.transform.localScale *= construction.Scale;
      obj.transform.localPosition = new Vector3();

      // GetComponentsInChildren also returns the root's own colliders.
      foreach (Collider collider in obj.GetComponentsInChildren<Collider>())
      {
        collider.isTrigger = true;
      }

      obj.tag = "BuildPreview";
      obj.layer = LayerMask.NameToLayer("Default");
      _meshes[construction.Uid] = obj;

      return _meshes[construction.Uid];
    }
  }
}
