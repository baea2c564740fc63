/*
 * Caches assets loaded from Resources by path, so repeat requests skip the load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourceManager
{
    public static class ResourceLoader
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static T Get<T>(string path) where T : Object
        {
            // A cached entry is reused only if it has the requested type and is not destroyed;
            // otherwise the asset is loaded again and replaces the entry.
            if (_loaded.TryGetValue(path, out var loaded) && loaded is T cached && cached != null)
                return cached;

            var resource = Resources.Load<T>(path);
            // Failed loads are not cached, so they are tried again on the next request.
            if (resource != null)
                _loaded[path] = resource;
            return resource;
        }

        public static void Unload(string path)
        {
            // Unused assets are unloaded only when the path was in the cache.
            if (_loaded.Remove(path))
                Resources.UnloadUnusedAssets();
        }
    }
}
