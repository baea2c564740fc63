/*
 * Asset naming trash and grass prefabs as a root folder plus two groups, each with a subfolder and
 * file names. Get and GetRandomGrass load prefabs through ResourceManager.ResourceLoader.
 * DisposeAll unloads every listed element of both groups using the same GetPath format.
 */
using System;
using System.Linq;
using ModestTree;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Settings/IslandTrash", fileName = "IslandTrash")]
    public class TrashPrefabs : ScriptableObject
    {
        [SerializeField] private string _folder;
        [Space(20f)]
        [SerializeField] private Group _trash;
        [Space(20f)]
        [SerializeField] private Group _grass;

        /// <summary>
        /// An unknown uid, or any exception during lookup, falls back to the first trash element
        /// and logs it. If the trash list is empty, First inside the catch throws out of the
        /// method.
        /// </summary>
        public GameObject Get(string uid)
        {
            string trash;
            try
            {
                trash = _trash.Elements.FirstOrDefault(t => t == uid);
                if (trash.IsEmpty())
                {
                    trash = _trash.Elements.First();
                    Debug.LogErrorFormat("[{0}] can't find trash with uid = '{1}'", GetType(), uid);
                }
            }
            catch (Exception e)
            {
                D.Plain("Добавьте префаб элемента острова " + uid + " в файл Settings/IslandTrash");
                Debug.LogError(e.Message);
                trash = _trash.Elements.First();
            }

            var path = GetPath(_trash.Folder, trash);
            return ResourceManager.ResourceLoader.Get<GameObject>(path);
        }

        /// <summary>
        /// Picks a uniform index in [0, Length), so every listed grass is equally likely.
        /// </summary>
        public GameObject GetRandomGrass()
        {
            var index = UnityEngine.Random.Range(0, _grass.Elements.Length);
            var uid = _grass.Elements[index];
            var path = GetPath(_grass.Folder, uid);
            return ResourceManager.ResourceLoader.Get<GameObject>(path);
        }

        public void DisposeAll()
        {
            Dispose(_grass);
            Dispose(_trash);
        }

        private void Dispose(Group group)
        {
            foreach (var element in group.Elements)
            {
                var path = GetPath(group.Folder, element);
                ResourceManager.ResourceLoader.Unload(path);
            }
        }

        /// <summary>
        /// With _folder "Root", folder "Sub" and file "a" this gives "Root/Sub/a".
        /// </summary>
        private string GetPath(string folder, string file)
        {
            return $"{_folder}/{folder}/{file}";
        }

        [Serializable]
        private class Group
        {
            public string Folder;
            public string[] Elements;
        }

        [Serializable]
        private class UITrash
        {
            public string Uid;
            public GameObject Prefab;
        }
    }
}
