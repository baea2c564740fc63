/*
 * Loads scenes by name, either at once or asynchronously. Before each load it records the active
 * scene as LastScene and fires the UnloadLevel signal.
 */
using LoadLevelManager.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LoadLevelManager
{
    public class LevelManager
    {
        private readonly UnloadLevel _unloadLevel;

        public LevelManager(UnloadLevel unloadLevel)
        {
            _unloadLevel = unloadLevel;
        }

        public string LastScene { get; private set; }

        public void LoadScene(string name)
        {
            Unload();
            SceneManager.LoadScene(name);
        }

        public AsyncOperation LoadAsyncScene(string name)
        {
            Unload();
            return SceneManager.LoadSceneAsync(name);
        }

        /// <summary>
        /// LastScene is the scene being left, read before the load replaces it.
        /// </summary>
        private void Unload()
        {
            LastScene = SceneManager.GetActiveScene().name;
            _unloadLevel.Fire();
        }
    }
}
