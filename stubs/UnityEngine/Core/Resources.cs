// Stand-in for Unity's Resources: reads data/Resources/<path>.json or .txt.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = systemTypeInstance.FullName + ":" + path;
            if (Cache.TryGetValue(key, out var cached) && cached) return cached;
            var asset = Create(path, systemTypeInstance);
            if (asset != null) Cache[key] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var r = new ResourceRequest { asset = Load<T>(path) };
            // The request is already finished when returned, unlike Unity, where a LoadAsync
            // request completes on a later frame.
            r.Finish();
            return r;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var one = Load<T>(path);
            // Returns at most the single asset at path, unlike Unity, which loads every asset
            // inside the folder at path.
            return one != null ? new[] { one } : new T[0];
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        internal static void ClearCache() => Cache.Clear();

        private static Object Create(string path, Type type)
        {
            var file = Path.Combine(Engine.DataPath, "Resources", path);
            var json = File.Exists(file + ".json") ? file + ".json" : File.Exists(file + ".txt") ? file + ".txt" : null;
            var assetName = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                return json == null ? null : ScriptableObject.Create(type, so => JsonUtility.FromJsonOverwrite(File.ReadAllText(json), so));
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = json != null ? PrefabFile.Load(assetName, File.ReadAllText(json)) : GameObject.CreateAsset(assetName, true);
                if (type == typeof(GameObject)) return go;
                return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
            }
            if (json != null && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(json)) { name = assetName };
            return null;
        }
    }
}
