/*
 * Asset mapping item uids to prefabs; a uid with no prefab gets a generated box object, added to
 * the list so later lookups of that uid find it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Controllers
{
    [CreateAssetMenu(menuName = "Settings/Item Prefabs", fileName = "ItemPrefabs")]
    public class ItemPrefabs : ScriptableObject, IPrefabProvider
    {
        [Serializable]
        public class Entry
        {
            public string Uid;
            public GameObject Prefab;
        }

        [SerializeField]
        private List<Entry> _list = new List<Entry>();

        public GameObject Get(string uid)
        {
            var entry = _list.Find(x => x.Uid == uid);
            if (entry == null || entry.Prefab == null)
            {
                // No art ships here: the item is a box on the Item layer that taps and hooks can hit.
                var prefab = new GameObject(uid) {layer = LayerMask.NameToLayer("Item")};
                prefab.AddComponent<BoxCollider>();
                // Kept inactive so it does not act in the scene; copies made with Instantiate
                // start inactive too.
                prefab.SetActive(false);
                entry = new Entry {Uid = uid, Prefab = prefab};
                _list.Add(entry);
            }

            return entry.Prefab;
        }
    }
}
