/*
 * Maps enemy uids to resource names under one folder and loads or unloads the prefabs through
 * ResourceLoader at the path "folder/resource".
 */
using System;
using System.Collections.Generic;
using ModestTree;
using ResourceManager;
using UnityEngine;

namespace Survival.Ai.Enemy.Models
{
    [CreateAssetMenu(menuName = "Enemy/EnemyPrefab", fileName = "EnemyPrefab")]
    public class EnemyPrefab : ScriptableObject
    {
        [Serializable]
        private class PrefabData
        {
            public string Uid;
            public string Resource;
        }

#pragma warning disable 169
#pragma warning disable 649

        [SerializeField] private string _folder;
        [SerializeField] private List<PrefabData> _prefabs;
#pragma warning restore 169
#pragma warning restore 649

        public GameObject GetPrefab(string uid)
        {
            // The fallback is the entry at index 1, loaded on every call before uid is checked, so
            // the list must hold at least two entries or this indexing throws.
            var defaultGameObject = Get(_prefabs[1]);
            if (uid.IsEmpty())
            {
                Debug.LogError("[EnemyPrefabs] you try get enemy prefabData with empty Uid :(");
                return defaultGameObject;
            }

            try
            {
                // Exceptions during the search, such as an entry with a null Uid making Equals
                // throw, are logged and the fallback prefab is returned.
                var data = _prefabs.Find(p => p.Uid.Equals(uid));
                if (data != null)
                {
                    return Get(data);
                }

                Debug.LogError("Добавьте настройки префаба врага " + uid + " в файл Settings/Enemy/EnemyPrefabs");
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return defaultGameObject;
        }
        
        public void DisposeUid(string uid)
        {
            // Unloads the resource of the first entry with this uid; an unknown uid only logs an
            // error.
            var enemyData = _prefabs.Find(p => p.Uid == uid);
            if (enemyData == null)
            {
                Debug.LogErrorFormat("[{0}] can't dispose enemy with uid = {1}", GetType(), uid);
                return;
            }

            Dispose(enemyData.Resource);
        }
        
        public void DisposeAll()
        {
            // Unloads every listed resource without tracking which ones were actually loaded.
            foreach (var enemyData in _prefabs)
            {
                Dispose(enemyData.Resource);
            }
        }
        
        private void Dispose(string resource)
        {
            var path = GetPath(resource);
            ResourceLoader.Unload(path);
        }

        private GameObject Get(PrefabData enemy)
        {
            var path = GetPath(enemy.Resource);
            return ResourceLoader.Get<GameObject>(path);
        }

        private string GetPath(string file)
        { 
            return $"{_folder}/{file}";
        }
    }
}
