/*
 * Asset holding a folder name, a set of pickable resource prefabs and four lists of chest file
 * names. GetResources gathers the PickableComponent from each prefab. The chest getters turn each
 * listed name into a "folder/name" path through GetPaths and GetPath. DisposeAll builds the same
 * paths for the four chest lists and unloads each one through ResourceManager.ResourceLoader, so
 * loading code and unloading code agree only while both use GetPath.
 */
using Survival.Components;
using UnityEngine;

namespace Survival.Islands.Data.Drop
{
    using System;

    [CreateAssetMenu(menuName = "Islands/DropPrefabs", fileName = "DropPrefabs")]
    public class DropPrefabs : ScriptableObject
    {
        [SerializeField] private string _folder;
        [SerializeField] private GameObject[] _resources;
        [SerializeField] private string[] _open;
        [SerializeField] private string[] _closed;
        [SerializeField] private string[] _closed2;
        [SerializeField] private string[] _main;

        /// <summary>
        /// The array is sized for every prefab, filled only with prefabs that have the component,
        /// then trimmed. For example, 5 prefabs with 2 lacking the component are logged and
        /// skipped, and the result is resized to 3.
        /// </summary>
        public PickableComponent[] GetResources()
        {
            int len =_resources.Length;
            PickableComponent[] picks = new PickableComponent[len];
            int realLen = 0;
            
            foreach (var resource in _resources)
            {
                var component = resource.GetComponent<PickableComponent>();
                if (component == null)
                {
                    Debug.LogError("[DropPrefabs] can't get PickableComponent in resource " + resource.name);
                    continue;
                }
                picks[realLen] = component;
                realLen++;
            }
            if (realLen < len)
                Array.Resize(ref picks, realLen);

            return picks;
        }

        public string[] GetOpenChests()
        {
            return GetPaths(_open);
        }

        public string[] GetClosedChests()
        {
            return GetPaths(_closed);
        }

        public string[] GetClosed2Chests()
        {
            return GetPaths(_closed2);
        }

        public string[] GetMainChests()
        {
            return GetPaths(_main);
        }

        /// <summary>
        /// Returns a new array with the same length and order as the input, one path per name.
        /// </summary>
        private string[] GetPaths(string[] containers)
        {
            var lenght = containers.Length;
            var paths = new string[lenght];
            for (int i = 0; i < lenght; i++)
            {
                paths[i] = GetPath(containers[i]);
            }
            return paths;
        }
        /// <summary>
        /// Only the four chest lists are unloaded; the _resources prefabs are not touched here.
        /// </summary>
        public void DisposeAll()
        {
            Dispose(_closed);
            Dispose(_closed2);
            Dispose(_open);
            Dispose(_main);
        }
        
        private void Dispose(string[] array)
        {
            foreach (var element in array)
            {
                var path = GetPath(element);
                ResourceManager.ResourceLoader.Unload(path);
            }
        }
        
        /// <summary>
        /// With _folder "Root" and file "a" this gives "Root/a"; an empty _folder gives "/a".
        /// </summary>
        private string GetPath(string file)
        {
            return string.Format("{0}/{1}", _folder, file);
        }

    }
}
