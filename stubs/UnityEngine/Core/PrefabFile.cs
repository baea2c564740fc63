// Stand-in for a prefab asset in Resources: data/Resources/<path>.json describes the GameObject: its "Name", "Tag", "Layer", "Position", its
// "Components" (each by its full "Type" name, with its serialized fields and "enabled"; a field that references an object may name
// a child of its object, e.g. "PlayerSpawn") and its "Children", alike. The serialized
// references that the file leaves null are filled as in a blank scene (Engine.Fill).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    internal static class PrefabFile
    {
        internal static GameObject Load(string name, string json)
        {
            var go = Build(name, JObject.Parse(json));
            foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true)) Engine.Fill(c);
            return go;
        }

        private static GameObject Build(string name, JObject data)
        {
            var go = GameObject.CreateAsset((string)data["Name"] ?? name, false);
            go.tag = (string)data["Tag"] ?? go.tag;
            go.layer = data["Layer"] == null ? 0 : LayerMask.NameToLayer((string)data["Layer"]);
            go.transform.localPosition = data["Position"]?.ToObject<Vector3>() ?? Vector3.zero;
            var components = (data["Components"] ?? new JArray()).Select(c =>
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)c["Type"])).First(t => t != null);
                return (c, component: go.GetComponent(type) ?? go.AddComponent(type));
            }).ToList();
            foreach (var child in data["Children"] ?? new JArray())
                Build(null, (JObject)child).transform.SetParent(go.transform, false);
            var owner = Owner;
            Owner = go;
            foreach (var (c, component) in components)
            {
                if (!(component is Transform)) JsonUtility.FromJsonOverwrite(c.ToString(), component); // a RectTransform holds no values here
                if (component is Behaviour behaviour) behaviour.enabled = (bool?)c["enabled"] ?? true;
            }
            Owner = owner;
            return go;
        }

        // The object whose components' fields are being read: a field may name one of its children ("PlayerSpawn").
        private static GameObject Owner;

        internal static Object Child(string name, Type type)
        {
            var child = Owner == null ? null : Owner.transform.Find(name);
            if (child == null) return null;
            return type == typeof(GameObject) ? child.gameObject : (Object)child.GetComponent(type);
        }
    }
}
