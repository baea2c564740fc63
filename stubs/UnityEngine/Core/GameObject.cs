// Stand-in for Unity's GameObject: components, activity, tags, scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Keeps an object's components in a list whose first entry is its Transform, which is swapped
    /// in place when a RectTransform is added. The object's scene is taken from its root, and each
    /// activity change or added component goes to Engine.Refresh for Awake, OnEnable and OnDisable.
    /// </summary>
    public sealed class GameObject : Object
    {
        [ThreadStatic] internal static GameObject PendingOwner;

        internal readonly List<Component> ComponentList = new List<Component>();
        private bool _activeSelf = true;
        internal bool Blank;
        private SceneData _scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, SceneManager.CreationScene) { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            AddInternal(typeof(Transform));
            SceneData = scene;
        }

        // A prefab-like asset: outside every scene, so its behaviours do not run until instantiated.
        internal static GameObject CreateAsset(string name, bool rectTransform)
        {
            var go = new GameObject(name, (SceneData)null);
            if (rectTransform) go.AddComponent(typeof(RectTransform));
            return go;
        }

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject gameObject => this;
        public Transform transform => (Transform)ComponentList[0];
        public Scene scene => new Scene(SceneData);
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => SceneData != null && ActiveInChain;
        internal bool ActiveInChain => _activeSelf && (transform.parent == null || transform.parent.gameObject.ActiveInChain);

        [Obsolete]
        public bool active
        {
            get => activeInHierarchy;
            set => SetActive(value);
        }

        // The scene of the root object; null for assets (prefabs).
        internal SceneData SceneData
        {
            get
            {
                var p = transform.parent;
                return p == null ? _scene : p.root.gameObject._scene;
            }
            set
            {
                _scene?.Roots.Remove(this);
                _scene = value;
                if (value != null && transform.parent == null && !_destroyed) value.Roots.Add(this);
            }
        }

        internal void DetachFromScene()
        {
            _scene?.Roots.Remove(this);
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return null;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (componentType == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                var rt = (RectTransform)CreateComponent(componentType);
                transform.ReplaceWith(rt);
                ComponentList[0] = rt;
                return rt;
            }
            var c = AddInternal(componentType);
            Engine.Refresh(c);
            return c;
        }

        internal Component AddInternal(Type type)
        {
            var c = CreateComponent(type);
            ComponentList.Add(c);
            return c;
        }

        private Component CreateComponent(Type type)
        {
            var previous = PendingOwner;
            PendingOwner = this;
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                PendingOwner = previous;
            }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in ComponentList)
                if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            // a blank part that Engine.Fill made for a view holds the component its code looks for
            if (!Blank || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
            // In Unity, GetComponent returns null for a component the object lacks. A blank part
            // here instead adds the component and fills a behaviour's serialized references.
            var part = AddComponent(type);
            if (part is MonoBehaviour behaviour) Engine.Fill(behaviour);
            return part;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public T[] GetComponents<T>() => Components<T>(new[] { this }).ToArray();
        public Component[] GetComponents(Type type) => Components<Component>(new[] { this }).Where(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Components<T>(Descendants(includeInactive)).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => Components<Component>(Descendants(includeInactive)).FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Components<T>(Descendants(includeInactive)).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Components<Component>(Descendants(includeInactive)).Where(type.IsInstanceOfType).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => Components<T>(Ancestors(includeInactive)).FirstOrDefault();
        public Component GetComponentInParent(Type type) => Components<Component>(Ancestors(false)).FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Components<T>(Ancestors(includeInactive)).ToArray();

        private static IEnumerable<T> Components<T>(IEnumerable<GameObject> objects)
        {
            foreach (var go in objects)
                foreach (var c in go.ComponentList.ToArray())
                    if (c is T t && !c._destroyed) yield return t;
        }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !ActiveInChain) yield break;
            yield return this;
            foreach (var child in transform.Children.ToArray())
                foreach (var go in child.gameObject.Descendants(includeInactive))
                    yield return go;
        }

        private IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.ActiveInChain) yield return t.gameObject;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in SceneManager.AllSceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var found = root.transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return SceneManager.AllSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that no active object carries gives null here whether or not it is defined; Unity
        /// throws for a tag that is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => SceneManager.AllSceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        /// <summary>
        /// Gives an empty array for an undefined tag, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneManager.AllSceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
