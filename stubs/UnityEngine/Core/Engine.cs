// The stand-in's frame loop: the contract that the host, Zenject and tests drive (not a Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public float At;
            public float Repeat;
        }

        private sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        private static readonly List<MonoBehaviour> Active = new List<MonoBehaviour>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<PendingLoad> Loads = new List<PendingLoad>();
        private static readonly Dictionary<Type, ScriptableObject> Assets = new Dictionary<Type, ScriptableObject>();
        private static readonly HashSet<Object> MadeParts = new HashSet<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static double _fixedTime;

        public static Action<Scene> SceneBuilder;
        public static string[] BuildScenes;
        public static bool QuitRequested;
        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "data");

        // A scene's root objects that the host holds inactive while its SceneContext installs (Unity runs that before
        // any other Awake): FindObjectOfType already sees them, as Unity does.
        public static readonly List<GameObject> Waking = new List<GameObject>();

        // By "Type.field" (the host's table): the engine components that a blank part of a game prefab holds,
        // or the prefabs, one of each type, that an empty list of prefabs holds.
        public static Dictionary<string, Type[]> Parts = new Dictionary<string, Type[]>();
        public static Dictionary<string, int> Counts = new Dictionary<string, int>();
        public static Dictionary<string, string[]> Values = new Dictionary<string, string[]>(); // each part's serialized values (JSON)
        public static HashSet<string> Hidden = new HashSet<string>(); // parts (or lists of them) that the prefab holds inactive

        internal static bool IsWaking(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (!t.gameObject.activeSelf && !Waking.Contains(t.gameObject)) return false;
            return true;
        }

        public static void Frame()
        {
            PerformPendingLoads();
            Time.Advance();
            RunStarts();
            RunFixedUpdates();
            Input.SendMouseEvents();
            foreach (var mb in Active.ToArray())
            {
                if (!mb.EnabledState || !mb) continue;
                if (!mb.Started) RunStart(mb);
                if (mb.EnabledState && mb) SendMessage(mb, "Update");
            }
            RunInvokes();
            RunCoroutines(false);
            foreach (var mb in Active.ToArray())
                if (mb.EnabledState && mb.Started && mb) SendMessage(mb, "LateUpdate");
            RunCoroutines(true);
            RunDestroyQueue();
            Coroutines.RemoveAll(c => c.Done);
        }

        public static void LoadSceneNow(string name) => Load(name, LoadSceneMode.Single);

        public static T LoadAsset<T>() where T : ScriptableObject => (T)LoadAsset(typeof(T));

        public static ScriptableObject LoadAsset(Type type)
        {
            if (Assets.TryGetValue(type, out var cached) && cached) return cached;
            var file = Path.Combine(DataPath, "Settings", type.Name + ".json");
            return ScriptableObject.Create(type, so =>
            {
                so.name = type.Name;
                Assets[type] = so;
                if (File.Exists(file)) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                FillFields(so, null, 1, 0);
            });
        }

        public static void Fill(Component c) => FillFields(c, c, 1, 0);

        public static void Reset()
        {
            foreach (var s in SceneManager.Loaded.ToArray().Concat(new[] { SceneManager.DontDestroyScene }))
                foreach (var root in s.Roots.ToArray())
                    DestroyNow(root);
            Active.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            DestroyQueue.Clear();
            Loads.Clear();
            Waking.Clear();
            Assets.Clear();
            MadeParts.Clear();
            _fixedTime = 0d;
            SceneManager.Reset();
            Time.Reset();
            PlayerPrefs.ClearCache();
            Resources.ClearCache();
            QuitRequested = false;
            SceneBuilder = null;
            BuildScenes = null;
        }

        // ---- scenes

        internal static bool QueueLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (BuildScenes != null && BuildScenes.Length > 0 && Array.IndexOf(BuildScenes, name) < 0)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            Loads.Add(new PendingLoad { Name = name, Mode = mode, Operation = op });
            return true;
        }

        private static void PerformPendingLoads()
        {
            // Loads asked for while this runs wait for the next frame, as in Unity.
            for (var n = Loads.Count; n > 0 && Loads.Count > 0; n--)
            {
                var load = Loads[0];
                if (load.Operation != null && !load.Operation.allowSceneActivation)
                {
                    load.Operation.progress = 0.9f;
                    return;
                }
                Loads.RemoveAt(0);
                Load(load.Name, load.Mode);
                load.Operation?.Finish();
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            var old = SceneManager.Current;
            if (mode == LoadSceneMode.Single)
                foreach (var s in SceneManager.Loaded.ToArray())
                    SceneManager.Unload(s);
            var data = SceneManager.NewScene(name);
            if (mode == LoadSceneMode.Single)
            {
                SceneManager.SetActive(data, old);
                Time.LevelLoaded();
            }
            var previous = SceneManager.Building;
            SceneManager.Building = data;
            try
            {
                // A loaded scene holds only what SceneBuilder adds, not the content of a scene
                // file as in Unity, so with no builder set every loaded scene stays empty.
                SceneBuilder?.Invoke(new Scene(data));
            }
            finally
            {
                SceneManager.Building = previous;
            }
            SceneManager.RaiseLoaded(data, mode);
        }

        // ---- life of MonoBehaviours

        internal static void Refresh(GameObject go)
        {
            foreach (var g in go.Descendants(true).ToList())
                foreach (var c in g.ComponentList.ToArray())
                    if (c is MonoBehaviour mb) Refresh(mb);
        }

        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || !mb) return;
            var live = mb.gameObject.activeInHierarchy;
            if (live && !mb.Awoken)
            {
                mb.Awoken = true;
                SendMessage(mb, "Awake");
                if (!mb) return;
                live = mb.gameObject.activeInHierarchy;
            }
            var enable = live && mb.enabled;
            if (enable && !mb.EnabledState)
            {
                mb.EnabledState = true;
                Active.Add(mb);
                SendMessage(mb, "OnEnable");
            }
            else if (!enable && mb.EnabledState)
            {
                Disable(mb);
            }
            if (!live) StopCoroutines(mb, co => true);
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.EnabledState) return;
            mb.EnabledState = false;
            Active.Remove(mb);
            SendMessage(mb, "OnDisable");
        }

        private static void RunStart(MonoBehaviour mb)
        {
            mb.Started = true;
            SendMessage(mb, "Start");
        }

        private static void RunStarts()
        {
            for (var pass = 0; pass < 100; pass++)
            {
                var pending = Active.Where(mb => !mb.Started).ToArray();
                if (pending.Length == 0) return;
                foreach (var mb in pending)
                    if (mb.EnabledState && !mb.Started && mb) RunStart(mb);
            }
        }

        private static void RunFixedUpdates()
        {
            while (_fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                _fixedTime += Time.fixedDeltaTime;
                Time.InFixedStep = true;
                try
                {
                    foreach (var mb in Active.ToArray())
                        if (mb.EnabledState && mb.Started && mb) SendMessage(mb, "FixedUpdate");
                    foreach (var co in Coroutines.ToArray())
                        if (!co.Done && co.Waiting is WaitForFixedUpdate) Advance(co);
                }
                finally
                {
                    Time.InFixedStep = false;
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            Methods[key] = found;
            return found;
        }

        // Calls a message method (private ones too) if the object's class has it; logs what it throws, as Unity does.
        internal static bool SendMessage(object target, string method, params object[] args)
        {
            var m = FindMethod(target.GetType(), method, args.Length);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(target, args);
                // Only a Start that returns IEnumerator is run as a coroutine here; Unity also
                // runs some other messages, such as OnCollisionEnter, as coroutines when they
                // yield.
                if (result is IEnumerator routine && target is MonoBehaviour mb && method == "Start") mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        public static void SendApplicationMessage(string method, params object[] args)
        {
            foreach (var mb in Active.ToArray())
                if (mb) SendMessage(mb, method, args);
        }

        // ---- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Root = routine };
            co.Stack.Push(routine);
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            co.Waiting = null;
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.Done) return;
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count > 0) continue;
                    Finish(co);
                    return;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Waiting = y;
                co.ReadyFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.ResumeAt = Time.time + w.Seconds;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.Done = true;
            foreach (var other in Coroutines.ToArray())
                if (!other.Done && other.Waiting == co) Advance(other);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co.Done) continue;
                if (!co.Owner)
                {
                    co.Done = true;
                    continue;
                }
                var w = co.Waiting;
                if (w is WaitForEndOfFrame != endOfFrame || w is WaitForFixedUpdate) continue;
                if (!endOfFrame && Time.frameCount < co.ReadyFrame) continue;
                if (w is WaitForSeconds && !Due(co.ResumeAt)) continue;
                if (w is YieldInstruction y && y.StillWaiting) continue;
                Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in Coroutines)
                if (co.Owner == (object)owner && !co.Done && match(co)) co.Done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            if (FindMethod(owner.GetType(), name, 0) == null)
            {
                Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{name} couldn't be called.");
                return;
            }
            Invokes.Add(new InvokeEntry { Owner = owner, Name = name, At = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name) =>
            Invokes.RemoveAll(e => e.Owner == (object)owner && (name == null || e.Name == name));

        internal static bool IsInvoking(MonoBehaviour owner, string name) =>
            Invokes.Any(e => e.Owner == (object)owner && (name == null || e.Name == name));

        private static void RunInvokes()
        {
            foreach (var e in Invokes.ToArray())
            {
                while (Invokes.Contains(e) && Due(e.At))
                {
                    if (!e.Owner)
                    {
                        Invokes.Remove(e);
                        break;
                    }
                    if (e.Repeat > 0f) e.At += e.Repeat;
                    else Invokes.Remove(e);
                    if (e.Owner.gameObject.activeInHierarchy) SendMessage(e.Owner, e.Name);
                }
            }
        }

        // Float times of the fixed steps drift a little; a wait ends on the frame whose time reaches it.
        private static bool Due(float at) => at <= Time.time + 1E-4f;

        // ---- destruction

        internal static void QueueDestroy(Object obj, float delay) =>
            DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        private static void RunDestroyQueue()
        {
            for (var pass = 0; pass < 100; pass++)
            {
                var due = DestroyQueue.Where(e => Due(e.Value)).ToList();
                if (due.Count == 0) return;
                DestroyQueue.RemoveAll(due.Contains);
                foreach (var e in due) DestroyNow(e.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    var all = go.Descendants(true).ToList();
                    var behaviours = all.SelectMany(g => g.ComponentList.OfType<MonoBehaviour>()).ToList();
                    foreach (var mb in behaviours) Disable(mb);
                    foreach (var mb in behaviours)
                        if (mb.Awoken && mb) SendMessage(mb, "OnDestroy");
                    foreach (var g in all)
                    {
                        foreach (var c in g.ComponentList) Forget(c);
                        g._destroyed = true;
                    }
                    go.transform.DetachRaw();
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        Disable(b);
                        if (b.Awoken) SendMessage(b, "OnDestroy");
                    }
                    Forget(c);
                    c.gameObject.ComponentList.Remove(c);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void Forget(Component c)
        {
            c._destroyed = true;
            if (!(c is MonoBehaviour mb)) return;
            Active.Remove(mb);
            mb.EnabledState = false;
            StopCoroutines(mb, co => true);
            CancelInvoke(mb, null);
        }

        // ---- filling of null serialized references, as a blank scene would

        private static void FillFields(object target, Component owner, int level, int depth)
        {
            for (var t = target.GetType(); t != null && t.Assembly != EngineAssembly && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!JsonUtility.IsSerialized(f) || f.GetCustomAttributes(true).Any(a => a.GetType().Name.StartsWith("Inject"))) continue;
                    var ft = f.FieldType;
                    var value = f.GetValue(target);
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (value as Object) continue;
                        var made = MakeObject(ft, f.Name.TrimStart('_'), owner, level, holder: t);
                        if (made != null) f.SetValue(target, made);
                        if (made is Component part && owner != null && Hidden.Contains(owner.GetType().FullName + "." + f.Name.TrimStart('_'))) part.gameObject.SetActive(false);
                    }
                    else if (ft == typeof(string))
                    {
                        if (value == null) f.SetValue(target, "");
                    }
                    else if (ft.IsArray || ft.IsGenericType)
                    {
                        var element = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                        // JSON cannot name assets: a list of settings assets, prefabs or a view's own parts (its buttons…) that the data leaves empty holds one of them.
                        var asset = (typeof(ScriptableObject).IsAssignableFrom(element) || element == typeof(GameObject)
                            || typeof(Component).IsAssignableFrom(element) && typeof(IList).IsAssignableFrom(ft)) && !element.IsAbstract;
                        if ((value == null || ((ICollection)value).Count == 0) && Parts.TryGetValue(target.GetType().FullName + "." + f.Name.TrimStart('_'), out var kinds))
                        {
                            var list = Array.CreateInstance(element, kinds.Length);
                            for (var i = 0; i < kinds.Length; i++) list.SetValue(MakeObject(kinds[i], kinds[i].Name, owner, level, true), i);
                            f.SetValue(target, ft.IsArray ? list : Activator.CreateInstance(ft, list));
                        }
                        else if (asset && (value == null || ((ICollection)value).Count == 0))
                        {
                            // as many as the host's table gives the view's field (Type.field), else one
                            var name = f.Name.TrimStart('_');
                            var values = owner != null && Values.TryGetValue(owner.GetType().FullName + "." + name, out var v) ? v : null;
                            var count = values?.Length ?? (owner != null && Counts.TryGetValue(owner.GetType().FullName + "." + name, out var n) ? n : 1);
                            var list = Array.CreateInstance(element, count);
                            for (var i = 0; i < count; i++) list.SetValue(MakeObject(element, name, owner, level), i);
                            for (var i = 0; values != null && i < count; i++) JsonUtility.FromJsonOverwrite(values[i], list.GetValue(i));
                            for (var i = 0; owner != null && Hidden.Contains(owner.GetType().FullName + "." + name) && i < count; i++) ((Component)list.GetValue(i)).gameObject.SetActive(false);
                            f.SetValue(target, ft.IsArray ? list : Activator.CreateInstance(ft, list));
                        }
                        else if (!asset && (value == null || ((ICollection)value).Count == 0) && owner != null && Values.TryGetValue(owner.GetType().FullName + "." + f.Name.TrimStart('_'), out var entries))
                        {
                            // a view's list of plain entries (its tabs…): one for each of the host's values, its parts filled as the view's
                            var list = Array.CreateInstance(element, entries.Length);
                            for (var i = 0; i < entries.Length; i++)
                            {
                                var entry = Activator.CreateInstance(element);
                                JsonUtility.FromJsonOverwrite(entries[i], entry);
                                FillFields(entry, owner, level, depth + 1);
                                list.SetValue(entry, i);
                            }
                            f.SetValue(target, ft.IsArray ? list : Activator.CreateInstance(ft, list));
                        }
                        else if (value == null) f.SetValue(target, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                        else if (depth < 3)
                            foreach (var item in (IEnumerable)value)
                                if (item != null && !(item is Object) && item.GetType().IsClass && !(item is string)) FillFields(item, owner, level, depth + 1);
                    }
                    else if (ft.IsClass && depth < 3)
                    {
                        if (value == null && ft.GetConstructor(Type.EmptyTypes) != null)
                        {
                            value = Activator.CreateInstance(ft);
                            f.SetValue(target, value);
                        }
                        if (value != null) FillFields(value, owner, level, depth + 1);
                    }
                }
            }
        }

        // A blank object; one whose parts the host names holds them and is a part of its owner (a field of a class
        // inside a settings asset has no owner: the class declaring it names it).
        private static GameObject MakeGameObject(string name, Component owner, int level, Type holder = null)
        {
            var go = GameObject.CreateAsset(name, true);
            if (!Parts.TryGetValue((owner != null ? owner.GetType() : holder)?.FullName + "." + name, out var parts)) return Part(go, name, owner, owner != null);
            AddParts(go, parts, level);
            if (owner != null) go.transform.SetParent(owner.transform, false);
            return go;
        }

        private static Object MakeObject(Type type, string name, Component owner, int level, bool fresh = false, Type holder = null)
        {
            if (type == typeof(Object) || type.IsInterface) return null;
            if (type == typeof(GameObject)) return MakeGameObject(name, owner, level, holder);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return type.IsAbstract ? null : LoadAsset(type);
            if (!typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var art = (Object)Cloner.New(type);
                art.name = name;
                return art;
            }
            // Engine components (Transform, Button, Text, Animator…) get their own child object; game components
            // are looked up in the loaded scenes, else made as a prefab-like object outside the scenes.
            var engineType = type.Assembly == EngineAssembly;
            if (!engineType)
            {
                var found = fresh ? null : Object.FindObjectsOfType(type, true).FirstOrDefault(o => !MadeParts.Contains(o));
                if (found) return found;
                if (level > 4 && !fresh) return null; // the parts that the host's table names are made at any depth
            }
            if (type.IsAbstract) return null;
            var go = GameObject.CreateAsset(name, true);
            var comp = go.GetComponent(type) ?? go.AddComponent(type);
            if (Parts.TryGetValue((owner != null ? owner.GetType() : holder)?.FullName + "." + name, out var parts)) AddParts(go, parts, level);
            if (engineType)
            {
                if (owner != null) go.transform.SetParent(owner.transform, false);
                return comp;
            }
            FillFields(comp, comp, level + 1, 0);
            Part(go, name, owner, true);
            MadeParts.Add(comp);
            return comp;
        }

        // The components that the host's table names for a part, each filled as its own.
        private static void AddParts(GameObject go, Type[] parts, int level)
        {
            foreach (var part in parts.Where(p => go.GetComponent(p) == null))
                if (go.AddComponent(part) is MonoBehaviour mb) FillFields(mb, mb, level + 1, 0);
        }

        // A view's own part is its child (copied and injected with it) and holds what its code asks of it (a blank part);
        // a field naming a prefab or template stays outside, as it is.
        private static GameObject Part(GameObject go, string name, Component owner, bool blank)
        {
            name = name.ToLowerInvariant();
            if (name.Contains("prefab") || name.Contains("template")) return go;
            go.Blank = blank;
            if (owner != null) go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
