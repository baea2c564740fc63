// Replacement for Zenject's DiContainer: bindings, resolution, injection and prefab instantiation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Holds bindings per contract type and resolves a request by searching this container and then
    /// each Parent in turn. Creation runs the chosen constructor, keeps the instance for
    /// non-transient scopes, then injects [Inject] fields, properties and methods. While
    /// installing, scene behaviours are queued instead of injected: FlushQueue injects them once
    /// every installer has bound, and Provide injects a queued object early if a binding hands it
    /// out first.
    /// </summary>
    public class DiContainer
    {
        /// <summary>
        /// DeclaredOnly makes GetInfo read each class of a hierarchy separately, so inherited
        /// members are not collected twice and base classes can be handled first.
        /// </summary>
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Sentinel that Resolve returns for an optional request with no binding, kept apart from
        /// null so that a binding whose value is null is still assigned; InjectMembers then leaves
        /// the member as it is, and ResolveParameter falls back to the parameter's default.
        /// </summary>
        static readonly object Missing = new object();
        /// <summary>
        /// Reflection results per concrete type, static and so shared by every container.
        /// </summary>
        static readonly Dictionary<Type, InjectInfo> Infos = new Dictionary<Type, InjectInfo>();

        /// <summary>
        /// Contract type to its bindings in the order they were added; a binding with several
        /// contracts sits in each of their lists.
        /// </summary>
        readonly Dictionary<Type, List<Binding>> _bindings = new Dictionary<Type, List<Binding>>();
        /// <summary>
        /// Every binding once, in the order added, which is the order ResolveNonLazy creates them
        /// in.
        /// </summary>
        readonly List<Binding> _order = new List<Binding>();
        /// <summary>
        /// Concrete type to the instance shared by Single-scoped bindings that have no Method.
        /// </summary>
        readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        /// <summary>
        /// _queue keeps the order of deferred injection; _queued means "still awaiting injection",
        /// by reference, and Inject removes an object from it.
        /// </summary>
        readonly List<object> _queue = new List<object>();
        readonly HashSet<object> _queued = new HashSet<object>(ReferenceComparer.Instance);

        public DiContainer(DiContainer parent = null)
        {
            Parent = parent;
            // Every container binds itself, so a request for DiContainer is answered by the
            // container the search starts from.
            BindInstance(this);
        }

        internal DiContainer Parent { get; }
        internal Context Context { get; set; }
        internal Transform DefaultParent { get; set; }
        internal bool IsInstalling { get; set; }

        public BindBuilder<T> Bind<T>() => Add<T>(typeof(T));

        /// <summary>
        /// Only the interfaces are contracts, inherited ones included, so IInitializable, ITickable
        /// or IDisposable on T puts it in a Context's lifecycle lists, while Resolve of T itself
        /// finds nothing from this binding.
        /// </summary>
        public BindBuilder<T> BindInterfacesTo<T>() => Add<T>(typeof(T).GetInterfaces());

        public BindBuilder<T> BindInterfacesAndSelfTo<T>() => Add<T>(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }).ToArray());

        public BindBuilder<T> BindInstance<T>(T instance) => Bind<T>().FromInstance(instance);

        // An old-style signal is one shared instance per container.
        public void DeclareSignal<T>() where T : ISignalBase => Bind<T>().AsCached();

        /// <summary>
        /// Throws ZenjectException when no binding matches; collection types fall back to gathering
        /// every match, as Resolve shows.
        /// </summary>
        public T Resolve<T>() => (T)Resolve(new InjectContext { Container = this, MemberType = typeof(T) });

        public T ResolveId<T>(object id) => (T)Resolve(new InjectContext { Container = this, MemberType = typeof(T), Identifier = id });

        public void Inject(object injectable)
        {
            // Dropping the object from _queued first keeps FlushQueue and Provide from injecting
            // it a second time; the empty list means no extra arguments.
            _queued.Remove(injectable);
            InjectMembers(injectable, new List<object>());
        }

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in Behaviours(gameObject))
            {
                // During installation a behaviour's bindings may not exist yet, so it waits in the
                // queue until FlushQueue.
                if (IsInstalling)
                    Queue(behaviour);
                else
                    Inject(behaviour);
            }
        }

        public GameObject InstantiatePrefab(Object prefab) => InstantiatePrefab(prefab, null);

        // Like Zenject: the copy is made inactive, injected, then activated as the prefab was.
        public GameObject InstantiatePrefab(Object prefab, Transform parent)
        {
            // The prefab may be a GameObject or any component on one; another Object type fails
            // the cast.
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            var wasActive = source.activeSelf;
            // Deactivating the source makes Instantiate produce an inactive copy, so the copy's
            // Awake and OnEnable wait until it has been injected.
            if (wasActive)
                source.SetActive(false);
            GameObject copy;
            try
            {
                // An explicit parent wins, then DefaultParent, which for the project container is
                // its own transform; with neither the copy sits at the scene root.
                parent = parent != null ? parent : DefaultParent;
                copy = parent != null ? Object.Instantiate(source, parent) : Object.Instantiate(source);
            }
            finally
            {
                // Restored in finally so a failing Instantiate still leaves the prefab as it was.
                if (wasActive)
                    source.SetActive(true);
            }
            InjectGameObject(copy);
            // An inactive prefab yields a copy that is injected but stays inactive.
            if (wasActive)
                copy.SetActive(true);
            return copy;
        }

        /// <summary>
        /// The binding is registered at once and the returned builder configures the same object
        /// afterwards; binding a contract twice leaves two entries, which FindBinding reports as
        /// ambiguous unless exactly one of them has a condition.
        /// </summary>
        BindBuilder<T> Add<T>(params Type[] contracts)
        {
            var binding = new Binding { Owner = this, Contracts = contracts, Concrete = typeof(T) };
            _order.Add(binding);
            foreach (var contract in contracts)
            {
                if (!_bindings.TryGetValue(contract, out var list))
                    _bindings[contract] = list = new List<Binding>();
                list.Add(binding);
            }
            return new BindBuilder<T>(binding);
        }

        /// <summary>
        /// A direct binding always wins, even for a List type. Otherwise T[], List&lt;T&gt;,
        /// IList&lt;T&gt; and IEnumerable&lt;T&gt; gather every match for T across the whole Parent
        /// chain, nearest container first, giving an empty collection when none match; e.g. int[]
        /// with two int bindings here and one in the parent yields three items in that order.
        /// Anything else throws unless optional.
        /// </summary>
        internal object Resolve(InjectContext context)
        {
            var binding = FindBinding(context);
            if (binding != null)
                return binding.Owner.Provide(binding, context);
            var type = context.MemberType;
            var element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(IList<>)
                    || type.GetGenericTypeDefinition() == typeof(IEnumerable<>)) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                // Not guarded: a binding that fails to create makes the whole collection request
                // fail.
                var items = ResolveAll(Element(context, element), false, false);
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Count);
                    for (var i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                // A List<T> is also assignable to IList<T> and IEnumerable<T>, so one type serves
                // all three.
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in items)
                    list.Add(item);
                return list;
            }
            if (context.Optional)
                return Missing;
            throw new ZenjectException($"Unable to resolve {Describe(context)}");
        }

        static InjectContext Element(InjectContext c, Type element) => new InjectContext
        {
            Container = c.Container, MemberType = element, MemberName = c.MemberName, Identifier = c.Identifier,
            Optional = c.Optional, ObjectType = c.ObjectType, ObjectInstance = c.ObjectInstance
        };

        static string Describe(InjectContext c)
        {
            return $"type '{c.MemberType}'" + (c.Identifier != null ? $" with id '{c.Identifier}'" : "")
                + (c.ObjectType != null ? $" while building object with type '{c.ObjectType.Name}'" : "");
        }

        // The nearest container with a match wins; among its matches a conditional binding beats the others.
        Binding FindBinding(InjectContext context)
        {
            // A container that has bindings for the type but none that match passes the search on
            // to its parent. Tracing one list: unconditional A is found, conditional B replaces it
            // and clears ambiguity, a later unconditional C is ignored; two matching unconditional
            // bindings, or two matching conditional ones, throw.
            for (var container = this; container != null; container = container.Parent)
            {
                if (!container._bindings.TryGetValue(context.MemberType, out var list))
                    continue;
                Binding found = null;
                var ambiguous = false;
                foreach (var binding in list)
                {
                    if (!binding.Matches(context))
                        continue;
                    if (found == null || (found.Condition == null && binding.Condition != null))
                    {
                        found = binding;
                        ambiguous = false;
                    }
                    else if ((found.Condition == null) == (binding.Condition == null))
                    {
                        ambiguous = true;
                    }
                }
                if (ambiguous)
                    throw new ZenjectException($"Found multiple matches when only one was expected for {Describe(context)}");
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// localOnly stops after this container; guarded logs a failing binding and leaves it out
        /// of the result. The list is copied because creating a value may add bindings, and a List
        /// cannot change while it is enumerated.
        /// </summary>
        List<object> ResolveAll(InjectContext context, bool localOnly, bool guarded)
        {
            var result = new List<object>();
            for (var container = this; container != null; container = localOnly ? null : container.Parent)
            {
                if (!container._bindings.TryGetValue(context.MemberType, out var list))
                    continue;
                foreach (var binding in list.ToArray())
                {
                    if (!binding.Matches(context))
                        continue;
                    if (guarded)
                        Guard(() => result.Add(container.Provide(binding, context)));
                    else
                        result.Add(container.Provide(binding, context));
                }
            }
            return result;
        }

        /// <summary>
        /// Only this container's bindings count, so a child context does not initialize, tick or
        /// dispose its parent's objects a second time.
        /// </summary>
        internal List<T> ResolveLocal<T>()
        {
            return ResolveAll(new InjectContext { Container = this, MemberType = typeof(T) }, true, true).Cast<T>().ToList();
        }

        /// <summary>
        /// Creates NonLazy bindings in the order they were bound; each failure is logged and the
        /// rest still run.
        /// </summary>
        internal void ResolveNonLazy()
        {
            foreach (var binding in _order.ToArray())
            {
                if (binding.NonLazy)
                    Guard(() => Provide(binding, new InjectContext { Container = this, MemberType = binding.Concrete }));
            }
        }

        /// <summary>
        /// A Single binding with no Method first checks the per-container share, so two such
        /// bindings with the same Concrete type give one instance; e.g. the second request for it
        /// returns the first one's object without construction. Cached and Single bindings then
        /// reuse their own stored value, while Transient ones create anew on every call.
        /// </summary>
        object Provide(Binding binding, InjectContext context)
        {
            // Zenject 5: AsSingle bindings that create the same class share one instance per container.
            var shared = binding.Scope == Scope.Single && binding.Method == null;
            if (shared && _singles.TryGetValue(binding.Concrete, out var single))
                return single;
            if (binding.Scope != Scope.Transient && binding.HasValue)
                return binding.Value;
            // Reached only while this binding's value is still in its constructor or Method, such
            // as A's constructor needing B whose constructor needs A; field cycles never get here
            // because Create stores the instance before injecting members.
            if (binding.Creating)
                throw new ZenjectException($"Circular dependency while creating '{binding.Concrete}' for {Describe(context)}");
            Action<object> keep = null;
            if (binding.Scope != Scope.Transient)
            {
                keep = value =>
                {
                    binding.Value = value;
                    binding.HasValue = true;
                    if (shared)
                        _singles[binding.Concrete] = value;
                };
            }
            object result;
            binding.Creating = true;
            try
            {
                if (binding.Method != null)
                {
                    result = binding.Method(context);
                    // A Method result is stored only after it returns, so a Method that resolves
                    // its own binding hits the cycle check above.
                    keep?.Invoke(result);
                }
                else
                {
                    result = Create(binding.Concrete, binding.Args, keep);
                }
            }
            finally
            {
                // Cleared even when creation throws, so a later request does not report a false
                // cycle.
                binding.Creating = false;
            }
            // A queued object handed out by a binding, such as a scene behaviour bound as an
            // instance, is injected before anyone receives it; the Count test skips the lookup
            // once the queue is empty.
            if (result != null && _queued.Count > 0 && _queued.Contains(result))
                Inject(result);
            return result;
        }

        /// <summary>
        /// Never cached or stored; args are consumed by type before the container is asked.
        /// </summary>
        internal object Instantiate(Type type, object[] args) => Create(type, args, null);

        // Constructor first, then the instance is kept (so field cycles resolve), then fields, properties, methods.
        object Create(Type type, object[] args, Action<object> created)
        {
            // Components and abstract types cannot be constructed with new, so they fail before
            // any reflection.
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException($"Cannot create '{type}' with new: bind it To a class, or From a component or a prefab");
            var info = GetInfo(type);
            // Extra arguments are copied into a list that constructor parameters and then members
            // consume by type; e.g. args ["x", 5] for a constructor (string name, int count) give
            // name "x" and count 5 with no lookup, and leftovers remain for [Inject] members.
            var extra = args == null ? new List<object>() : args.ToList();
            object instance;
            if (info.Constructor == null)
            {
                // Only a struct without declared constructors leaves Constructor null, and
                // Activator then gives its default value.
                instance = Activator.CreateInstance(type);
            }
            else
            {
                var parameters = info.Constructor.GetParameters();
                var values = new object[parameters.Length];
                for (var i = 0; i < parameters.Length; i++)
                    values[i] = ResolveParameter(parameters[i], type, null, extra);
                instance = Call(info.Constructor, null, values);
            }
            // Stored before InjectMembers so members that lead back to this binding receive this
            // very instance.
            created?.Invoke(instance);
            InjectMembers(instance, extra);
            return instance;
        }

        void InjectMembers(object instance, List<object> extra)
        {
            var type = instance.GetType();
            var info = GetInfo(type);
            // Fields and properties are set before any [Inject] method runs, base class before
            // derived, following GetInfo's order.
            foreach (var (member, attribute) in info.Members)
            {
                var field = member as FieldInfo;
                var property = member as PropertyInfo;
                var value = ResolveMember(field != null ? field.FieldType : property.PropertyType, member.Name, attribute, false, type, instance, extra);
                if (value == Missing)
                    continue;
                if (field != null)
                    field.SetValue(instance, value);
                else
                    property.SetValue(instance, value);
            }
            foreach (var method in info.Methods)
            {
                var parameters = method.GetParameters();
                var values = new object[parameters.Length];
                for (var i = 0; i < parameters.Length; i++)
                    values[i] = ResolveParameter(parameters[i], type, instance, extra);
                Call(method, instance, values);
            }
        }

        object ResolveParameter(ParameterInfo parameter, Type objectType, object instance, List<object> extra)
        {
            // A parameter with a default value counts as optional even without [Inject].
            var value = ResolveMember(parameter.ParameterType, parameter.Name, parameter.GetCustomAttribute<InjectAttribute>(),
                parameter.HasDefaultValue, objectType, instance, extra);
            if (value != Missing)
                return value;
            if (parameter.HasDefaultValue)
                return parameter.DefaultValue;
            // Reached only for an [Inject(Optional)] parameter with no default: zero-like for
            // value types, otherwise null.
            return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
        }

        object ResolveMember(Type type, string name, InjectAttribute attribute, bool optional, Type objectType, object instance, List<object> extra)
        {
            // The first extra argument assignable to the type is taken and removed, so each is
            // used once; two string parameters with args ["a", "b"] get "a" then "b".
            for (var i = 0; i < extra.Count; i++)
            {
                if (type.IsInstanceOfType(extra[i]))
                {
                    var argument = extra[i];
                    extra.RemoveAt(i);
                    return argument;
                }
            }
            return Resolve(new InjectContext
            {
                Container = this, MemberType = type, MemberName = name, Identifier = attribute?.Id,
                Optional = optional || attribute?.Optional == true, ObjectType = objectType, ObjectInstance = instance
            });
        }

        static object Call(MethodBase method, object target, object[] args)
        {
            try
            {
                return method is ConstructorInfo constructor ? constructor.Invoke(args) : method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Rethrows the exception raised inside the invoked member with its original stack
                // trace, so callers and Guard see the real failure, not a
                // TargetInvocationException.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static InjectInfo GetInfo(Type type)
        {
            if (Infos.TryGetValue(type, out var info))
                return info;
            info = new InjectInfo();
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // An [Inject] constructor wins; otherwise public before non-public, then most
            // parameters; e.g. a public () and a public (A, B) give (A, B), but a private (A, B,
            // C) loses to a public ().
            info.Constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), false))
                ?? constructors.OrderBy(c => c.IsPublic ? 0 : 1).ThenByDescending(c => c.GetParameters().Length).FirstOrDefault();
            var levels = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                levels.Insert(0, t);
            foreach (var level in levels)
            {
                foreach (var member in level.GetFields(Declared).Cast<MemberInfo>().Concat(level.GetProperties(Declared)))
                {
                    var attribute = member.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null)
                        info.Members.Add((member, attribute));
                }
                info.Methods.AddRange(level.GetMethods(Declared).Where(m => m.IsDefined(typeof(InjectAttribute), false)));
            }
            Infos[type] = info;
            return info;
        }

        internal static IEnumerable<MonoBehaviour> Behaviours(GameObject gameObject)
        {
            // Inactive children are walked too, since the transform is iterated regardless of
            // active state.
            var result = new List<MonoBehaviour>();
            Collect(gameObject, result);
            return result;
        }

        // Children before their parent's components, as Zenject orders them.
        static void Collect(GameObject gameObject, List<MonoBehaviour> result)
        {
            var transform = gameObject.transform;
            for (var i = 0; i < transform.childCount; i++)
                Collect(transform.GetChild(i).gameObject, result);
            // For a root R with one child C, C's behaviours come first, then R's; null entries are
            // dropped.
            result.AddRange(gameObject.GetComponents<MonoBehaviour>().Where(b => b != null));
        }

        internal void Queue(object instance)
        {
            // A second Queue of the same object is ignored.
            if (_queued.Add(instance))
                _queue.Add(instance);
        }

        internal void FlushQueue()
        {
            // The queue is copied and cleared up front; an item injected meanwhile through Provide
            // or Inject has left _queued and is skipped, and each failure is only logged.
            var items = _queue.ToArray();
            _queue.Clear();
            foreach (var item in items)
            {
                if (_queued.Contains(item))
                    Guard(() => Inject(item));
            }
        }

        internal object FindInHierarchy(Type type)
        {
            IEnumerable<GameObject> roots;
            // A scene container searches its scene's roots, the project container only its own
            // object, and a container without a Context every loaded scene; the first match in
            // root order wins, inactive objects included.
            if (Context is SceneContext)
                roots = Context.gameObject.scene.GetRootGameObjects();
            else if (Context != null)
                roots = new[] { Context.gameObject };
            else
                roots = Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects());
            foreach (var root in roots)
            {
                var found = root.GetComponentInChildren(type, true);
                if (found != null)
                    return found;
            }
            // Only concrete component types can be made when nothing was found.
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException($"FromComponentInHierarchy: no '{type}' in the scene");
            // No scene file here: make the object that the scene would hold, as a blank scene would.
            var gameObject = new GameObject(type.Name);
            // Added while inactive so its Awake waits until it has been filled and injected.
            gameObject.SetActive(false);
            if (DefaultParent != null)
                gameObject.transform.SetParent(DefaultParent, false);
            var component = gameObject.AddComponent(type);
            Engine.Fill(component);
            InjectGameObject(gameObject);
            gameObject.SetActive(true);
            return component;
        }

        /// <summary>
        /// Any exception is logged and swallowed, so one failing installer, object or step does not
        /// stop the others; callers cannot tell it failed except by a missing result.
        /// </summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        class InjectInfo
        {
            public ConstructorInfo Constructor;
            public readonly List<(MemberInfo, InjectAttribute)> Members = new List<(MemberInfo, InjectAttribute)>();
            public readonly List<MethodInfo> Methods = new List<MethodInfo>();
        }

        /// <summary>
        /// Unity objects override equality, so comparing by reference keeps distinct objects apart,
        /// and the runtime hash ignores any GetHashCode override.
        /// </summary>
        class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
