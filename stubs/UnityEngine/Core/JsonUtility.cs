// Stand-in for Unity's JsonUtility on Newtonsoft.Json with Unity's field rules; a field that references an engine object
// (an asset) reads its Resources path, e.g. "Prefab": "Vehicles/BigRaft", and a list of them a list of paths; in a prefab file it may
// name a child of the component's object instead.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // A null target returns silently here, whereas Unity's FromJsonOverwrite throws
            // ArgumentNullException.
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }

        // Unity's rule: a field is serialized if public or [SerializeField], not static, const, readonly or [NonSerialized],
        // and its type is serializable; properties never are.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && IsSerializableType(f.FieldType);

        internal static bool IsSerializableType(Type t)
        {
            // decimal counts as serializable here, although Unity's serializer does not serialize
            // decimal fields.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            if (t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsElementType(Type t) =>
            !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);

        private class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                SerializedFields(objectType).Cast<MemberInfo>().ToList();

            // References to engine objects are not written; one is read only where the JSON names it by its Resources path.
            private static bool HoldsObjects(Type t) =>
                typeof(Object).IsAssignableFrom(t)
                || t.IsArray && HoldsObjects(t.GetElementType())
                || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && HoldsObjects(t.GetGenericArguments()[0]);

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                // Unity builds a serialized class without a parameterless constructor uninitialized, never through another one.
                if (contract.DefaultCreator == null && !objectType.IsAbstract)
                    contract.DefaultCreator = () => System.Runtime.Serialization.FormatterServices.GetUninitializedObject(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                if (typeof(Object).IsAssignableFrom(p.PropertyType))
                {
                    p.Converter = new ResourcePath();
                    p.ShouldSerialize = o => false;
                }
                else if (HoldsObjects(p.PropertyType))
                {
                    p.Converter = new ResourcePaths();
                    p.ShouldSerialize = o => false;
                }
                else if (p.PropertyType == typeof(LayerMask))
                {
                    p.Converter = new LayerNames();
                }
                return p;
            }
        }

        private class ResourcePath : JsonConverter
        {
            public override bool CanWrite => false;
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String) return PrefabFile.Child((string)reader.Value, objectType) ?? Resources.Load((string)reader.Value, objectType);
                reader.Skip();
                return existingValue;
            }
        }

        // A layer mask: the JSON may name its layers, as the inspector shows them.
        private class LayerNames : JsonConverter
        {
            public override bool CanWrite => false;
            public override bool CanConvert(Type objectType) => objectType == typeof(LayerMask);
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = Newtonsoft.Json.Linq.JToken.Load(reader);
                return token is Newtonsoft.Json.Linq.JArray names ? (LayerMask)LayerMask.GetMask(names.Select(n => (string)n).ToArray()) : token.ToObject(objectType);
            }
        }

        // A list of engine objects: read only where the JSON names each by its Resources path.
        private class ResourcePaths : JsonConverter
        {
            public override bool CanWrite => false;
            public override bool CanConvert(Type objectType) => true;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var items = Newtonsoft.Json.Linq.JToken.Load(reader) as Newtonsoft.Json.Linq.JArray;
                if (items == null || items.Count == 0 || items.Any(i => i.Type != Newtonsoft.Json.Linq.JTokenType.String)) return existingValue;
                var element = objectType.IsArray ? objectType.GetElementType() : objectType.GetGenericArguments()[0];
                var list = Array.CreateInstance(element, items.Count);
                for (var i = 0; i < items.Count; i++) list.SetValue(PrefabFile.Child((string)items[i], element) ?? Resources.Load((string)items[i], element), i);
                return objectType.IsArray ? list : Activator.CreateInstance(objectType, list);
            }
        }
    }
}
