// Stand-in for Unity's scenes: SceneManager queues loads that Engine.Frame performs; AsyncOperation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value?.Invoke(this);
                else _completed += value;
            }
            remove => _completed -= value;
        }

        internal override bool StillWaiting => !isDone;

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
            var c = _completed;
            _completed = null;
            c?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        private static int _nextHandle;

        internal readonly List<GameObject> Roots = new List<GameObject>();
        internal readonly int Handle = ++_nextHandle;
        internal string Name;
        internal int BuildIndex;
        internal bool IsLoaded;
    }

    public struct Scene
    {
        private readonly SceneData _data;

        internal Scene(SceneData data) { _data = data; }

        internal SceneData Data => _data;
        public string name => _data?.Name;
        public int buildIndex => _data?.BuildIndex ?? -1;
        public bool isLoaded => _data != null && _data.IsLoaded;

        public bool IsValid() => _data != null;
        /// <summary>
        /// An invalid scene gives an empty array in this stub, unlike Unity, which throws an
        /// ArgumentException.
        /// </summary>
        public GameObject[] GetRootGameObjects() => _data == null ? new GameObject[0] : _data.Roots.ToArray();

        public static bool operator ==(Scene a, Scene b) => a._data == b._data;
        public static bool operator !=(Scene a, Scene b) => a._data != b._data;
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => _data?.Handle ?? 0;
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        private static SceneData _active;
        private static SceneData _dontDestroy;

        // Where new GameObjects go: the scene being built, else the active scene.
        internal static SceneData Building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => Loaded.Count;

        internal static SceneData DontDestroyScene =>
            _dontDestroy ?? (_dontDestroy = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, IsLoaded = true });

        internal static SceneData CreationScene => Building ?? ActiveSceneData;

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (_active == null) SetActive(NewScene("Untitled"));
                return _active;
            }
        }

        public static Scene GetActiveScene() => new Scene(ActiveSceneData);
        public static Scene GetSceneAt(int index) => new Scene(Loaded[index]);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            return Engine.QueueLoad(sceneName, mode, op) ? op : null;
        }


        private static string NameOf(int index)
        {
            var scenes = Engine.BuildScenes;
            return scenes != null && index >= 0 && index < scenes.Length ? scenes[index] : "#" + index;
        }

        internal static SceneData NewScene(string name)
        {
            var data = new SceneData { Name = name, BuildIndex = Engine.BuildScenes == null ? -1 : Array.IndexOf(Engine.BuildScenes, name), IsLoaded = true };
            Loaded.Add(data);
            return data;
        }

        internal static SceneData Current => _active;

        internal static void SetActive(SceneData data) => SetActive(data, _active);

        internal static void SetActive(SceneData data, SceneData old)
        {
            _active = data;
            if (old != data && old != null) activeSceneChanged?.Invoke(new Scene(old), new Scene(data));
        }

        internal static void Unload(SceneData data)
        {
            foreach (var root in data.Roots.ToArray()) Engine.DestroyNow(root);
            data.IsLoaded = false;
            Loaded.Remove(data);
            if (_active == data) _active = Loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(data));
        }

        internal static void RaiseLoaded(SceneData data, LoadSceneMode mode) => sceneLoaded?.Invoke(new Scene(data), mode);

        // Every GameObject of the loaded scenes (and DontDestroyOnLoad), parents before children.
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            var scenes = Loaded.ToList();
            if (_dontDestroy != null) scenes.Add(_dontDestroy);
            foreach (var s in scenes)
                foreach (var root in s.Roots.ToArray())
                    foreach (var go in root.Descendants(true))
                        yield return go;
        }

        internal static void Reset()
        {
            Loaded.Clear();
            _active = null;
            _dontDestroy = null;
            Building = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
