// Replacement for Zenject's installers, ProjectContext and SceneContext with their kernel.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        public virtual void InstallBindings()
        {
        }

        internal void Install(DiContainer container)
        {
            Container = container;
            container.Inject(this);
            InstallBindings();
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }

    public class ScriptableObjectInstaller : ScriptableObject
    {
        protected DiContainer Container { get; private set; }

        public virtual void InstallBindings()
        {
        }

        internal void Install(DiContainer container)
        {
            Container = container;
            container.Inject(this);
            InstallBindings();
        }
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }

    // Installs, injects its objects and creates the NonLazy bindings; initializes when Initialize is called (a scene's
    // in its Start, which runs before its objects' Start, as Unity's kernel); then ticks each frame and disposes on destroy.
    // A failure of one object is logged and the others go on, as Unity would go on with the scene.
    public abstract class Context : MonoBehaviour
    {
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        public List<MonoInstaller> MonoInstallers = new List<MonoInstaller>();

        List<IInitializable> _initializables = new List<IInitializable>();
        List<ITickable> _tickables = new List<ITickable>();
        List<IDisposable> _disposables = new List<IDisposable>();
        List<ILateDisposable> _lateDisposables = new List<ILateDisposable>();
        bool _disposed;

        public DiContainer Container { get; private set; }

        internal void Run(DiContainer parent, IEnumerable<GameObject> roots, Transform defaultParent)
        {
            Container = new DiContainer(parent) { Context = this, DefaultParent = defaultParent };
            foreach (var behaviour in roots.SelectMany(DiContainer.Behaviours))
            {
                if (!(behaviour is MonoInstaller) && !(behaviour is Context))
                    Container.Queue(behaviour);
            }
            Container.IsInstalling = true;
            foreach (var installer in ScriptableObjectInstallers.Where(i => i != null))
                DiContainer.Guard(() => installer.Install(Container));
            foreach (var installer in MonoInstallers.Where(i => i != null))
                DiContainer.Guard(() => installer.Install(Container));
            Container.IsInstalling = false;
            Container.FlushQueue();
            _initializables = Container.ResolveLocal<IInitializable>();
            _tickables = Container.ResolveLocal<ITickable>();
            _disposables = Container.ResolveLocal<IDisposable>();
            _lateDisposables = Container.ResolveLocal<ILateDisposable>();
            Container.ResolveNonLazy();
        }

        internal void Initialize()
        {
            foreach (var initializable in _initializables)
                DiContainer.Guard(initializable.Initialize);
        }

        protected virtual void Update()
        {
            foreach (var tickable in _tickables)
                DiContainer.Guard(tickable.Tick);
        }

        protected virtual void OnDestroy()
        {
            if (_disposed)
                return;
            _disposed = true;
            for (var i = _disposables.Count - 1; i >= 0; i--)
                DiContainer.Guard(_disposables[i].Dispose);
            for (var i = _lateDisposables.Count - 1; i >= 0; i--)
                DiContainer.Guard(_lateDisposables[i].LateDispose);
        }
    }

    // The host fills MonoInstallers and ScriptableObjectInstallers while the GameObject is inactive, then activates it.
    public class SceneContext : Context
    {
        void Awake()
        {
            if (Container != null)
                return;
            var project = ProjectContext.Instance;
            Run(project.Container, gameObject.scene.GetRootGameObjects().Where(g => g != project.gameObject), null);
        }

        // After every object of the scene has had its Awake, where they listen to the signals that an Initialize fires.
        void Start()
        {
            Initialize();
        }
    }

    public class ProjectContext : Context
    {
        static ProjectContext _instance;

        // Set by the host before the first scene: it fills the new ProjectContext's installer lists.
        public static Action<ProjectContext> Setup;

        public static bool HasInstance => _instance != null;

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    var gameObject = new GameObject("ProjectContext");
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<ProjectContext>();
                    Setup?.Invoke(_instance);
                    _instance.Run(null, new[] { gameObject }, _instance.transform);
                    _instance.Initialize();
                }
                return _instance;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (ReferenceEquals(_instance, this))
                _instance = null;
        }
    }
}
