// Stand-in for Unity's Instantiate: a deep copy of serialized state, references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            if (source == null)
            {
                var asset = (Object)New(original.GetType());
                CopyFields(original, asset, map, 0);
                asset.name = original.name + "(Clone)";
                if (asset is ScriptableObject)
                {
                    Engine.SendMessage(asset, "Awake");
                    Engine.SendMessage(asset, "OnEnable");
                }
                return asset;
            }
            var copy = CopyHierarchy(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
            copy.name = source.name + "(Clone)";
            var t = copy.transform;
            var st = source.transform;
            if (position.HasValue)
            {
                if (parent != null) t.SetParent(parent, false);
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent != null)
            {
                t.SetParent(parent, false);
                if (worldSpace)
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                }
            }
            else
            {
                t.localPosition = st.position;
                t.localRotation = st.rotation;
            }
            if (parent == null) copy.SceneData = SceneManager.CreationScene;
            Engine.Refresh(copy);
            return map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = GameObject.CreateAsset(source.name, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            copy.Blank = source.Blank;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.ComponentList)
                if (!(c is Transform) && c) map[c] = copy.AddInternal(c.GetType());
            foreach (Transform child in source.transform)
                if (child) CopyHierarchy(child.gameObject, map).transform.AttachRaw(copy.transform);
            return copy;
        }

        internal static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return FormatterServices.GetUninitializedObject(type);
            }
        }

        // Engine types keep all their state; the game's types keep what Unity serializes.
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (var t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var engine = t.Assembly == Engine.EngineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || !engine && !JsonUtility.IsSerialized(f)) continue;
                    var value = CopyValue(f.GetValue(source), map, depth);
                    if (value != Skip) f.SetValue(target, value);
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Delegate || depth > 10) return Skip;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    var item = CopyValue(array.GetValue(i), map, depth + 1);
                    copy.SetValue(item == Skip ? null : item, i);
                }
                return copy;
            }
            if (type.IsGenericType && value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    var c = CopyValue(item, map, depth + 1);
                    if (c != Skip) copy.Add(c);
                }
                return copy;
            }
            if (type.IsGenericType && value is IDictionary dictionary)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dictionary)
                {
                    var c = CopyValue(e.Value, map, depth + 1);
                    copy[e.Key] = c == Skip ? null : c;
                }
                return copy;
            }
            // Structs come back as a plain copy and their fields are not walked, so a list inside
            // one is shared with the original and an Object reference inside is not remapped to
            // the clone. Unity's Instantiate copies and remaps serialized struct contents like any
            // other serialized data.
            if (type.IsValueType) return value;
            if (type.Assembly == Engine.EngineAssembly || type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                var copy = New(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
