/*
 * Asset mapping each IslandTypes value to an IslandResource entry. GetIsland is the lookup the
 * other methods share. GetPath builds the resource path for an island, and DisposeIsland unloads
 * that path through ResourceManager.ResourceLoader. GetMapIcon and GetPicture return null or a
 * default when the type has no entry, and GetItems resolves trophy names through the Items asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Enemy/Islands", fileName = "Islands")]
    public class IslandPrefabs : ScriptableObject
    {
        [SerializeField] private Things.Models.Items _items;
        [SerializeField] private string _resourcePath;
        [SerializeField] private IslandResource[] _resource;

        public IslandResource GetIsland(IslandTypes type)
        {
            // SingleOrDefault returns null when no entry matches and throws
            // InvalidOperationException when two entries share a Type.
            var island = _resource.SingleOrDefault(x => x.Type == type);
            if (island != null) return island;
            return null;
        }

        public void DisposeIsland(IslandTypes type)
        {
            var island = GetIsland(type);

            if (island == null) return;

            var path = GetPath(island);
            ResourceManager.ResourceLoader.Unload(path);
        }

        /// <summary>
        /// Only an exactly empty IslandPath falls back to the View prefab name, so _resourcePath
        /// "Root" with a View named "A" gives "Root/A".
        /// </summary>
        public string GetPath(IslandResource island)
        {
            var islandPath = island.IslandPath;

            if (islandPath == string.Empty)
                islandPath = island.View.name;
            return string.Format("{0}/{1}", _resourcePath, islandPath);
        }

        /// <summary>
        /// The result has one slot per trophy, in order, and a null or empty trophy is looked up as
        /// "Nothing".
        /// </summary>
        public Things.Models.Item[] GetItems(List<string> trophies)
        {
            var items = new Things.Models.Item[trophies.Count];
            for (var i = 0; i < items.Length; i++)
            {
                var trophy = trophies[i];
                if (string.IsNullOrEmpty(trophy))
                {
                    trophy = "Nothing";
                }
                items[i] = _items.Get(trophy);
            }
            return items;
        }

        public Sprite GetMapIcon(IslandTypes type)
        {
            var island = GetIsland(type);
            if (island == null) return null;
            return island.MapIcon;
        }

        public string GetPicture(IslandTypes type)
        {
            var island = GetIsland(type);
            if (island == null || string.IsNullOrEmpty(island.Picture))
                return "otmel"; //по умолчанию картинка у всех наборов будет otmel
            return island.Picture;
        }

        /// <summary>
        /// Per-type entry: the prefab, an optional path override, a picture name and a map icon.
        /// </summary>
        [Serializable]
        public class IslandResource
        {
			public IslandTypes Type;
            public GameObject View;
			public string IslandPath;
            public string Picture;
            public Sprite MapIcon;
        }
    }
}
