/*
 * Temporarily paints each child renderer with one material and restores the originals later. The
 * first SetMaterial call for a renderer saves its array, so repeated calls keep the true originals
 * until ReturnMaterials restores and forgets them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Widgets
{
    public class UIBuildingHighlight : MonoBehaviour
    {
        private readonly Dictionary<Renderer, Material[]> _materials = new Dictionary<Renderer, Material[]>();

        public void SetMaterial(Material material)
        {
            foreach (var renderer in GetComponentsInChildren<Renderer>())
            {
                if (!_materials.ContainsKey(renderer))
                    _materials[renderer] = renderer.materials;
                renderer.materials = Enumerable.Repeat(material, _materials[renderer].Length).ToArray();
            }
        }

        public void ReturnMaterials()
        {
            // Renderers destroyed in the meantime compare equal to null and are skipped.
            foreach (var pair in _materials.Where(p => p.Key != null))
                pair.Key.materials = pair.Value;
            _materials.Clear();
        }
    }
}
