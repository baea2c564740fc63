/*
 * Asset that lists every long-unlock lock: the items and counts each one requires, its picture,
 * text keys and dublon reward, with lookup by Uid.
 */
using System;
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;

namespace InteractionObjects.LongUnlock
{
    [CreateAssetMenu(menuName = "Survival/LongUnlock", fileName = "LongUnlock")]
    public class LongUnlockData : DownloadableScriptableObject
    {
        [Serializable]
        public class LongUnlock
        {
            public string Uid;
            public string Picture;
            /// <summary>
            /// Requirement list; LongUnlockManager turns each entry into one storage slot whose
            /// stack size is Count.
            /// </summary>
            public List<Item> Items;
            public TextKeys Keys;
            public int Dublons;
        }

        [Serializable]
        public class Item
        {
            public string Uid;
            public int Count;
        }

        [Serializable]
        public class TextKeys
        {
            public string Header;
            public string Description;
            public string Button;
        }
        
        [SerializeField] private List<LongUnlock> _elements;
        /// <summary>
        /// Returns the first entry whose Uid matches; on no match it logs an error and returns
        /// null, so the caller must handle a missing Uid.
        /// </summary>
        public LongUnlock Get(string uid)
        {
            var find = _elements.Find(e => e.Uid == uid);
            if (find != null)
            {
                return find;
            }
            Debug.LogErrorFormat("[{0}]\nCan't find long unblock object with uid = {1}", GetType(), uid);
            return null;
        }
    }
}
