/*
 * Runtime model of one container's rolled loot. The constructor turns a list of entries into a
 * Storage with one cell per entry, and AddItem can append a single extra item afterwards. The type
 * and flags are plain public fields that DropContainerManager reads or changes after creation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Containers.Models;
using ModestTree;
using Survival.Models;
using Things.Models;

namespace DropContainers01.Models
{
    /// <summary>
    /// Содержит модель предметов упавщих из "ящика"
    /// </summary>
    public class Container
    {
        public Containers.Models.Storage ItemsToDrop;
        public string Uid;
        public string Icon;
        public string Name;
        public TypeDropContainers TypeDropContainers;
        public bool IsDoubled;
        public bool IsOpenAnimation;

        /// <summary>
        /// DropContainerManager fills this for Main containers.
        /// </summary>
        public int ProbalityMainPrize = 0;

        private readonly Things.Models.Items _items;

        public Container(
         List<ItemEntry> itemsToDrop,
         Things.Models.Items items,
         string uid, string icon, string name, 
         TypeDropContainers typeDropContainers,
         bool isOpenAnimation)
        {
            // _items and Uid are assigned before SetStorage runs because it uses both.
            _items = items;
            Icon = icon;
            Uid = uid;
            // An empty name falls back to the uid.
            Name = name.IsEmpty() ? uid : name;
            ItemsToDrop = SetStorage(itemsToDrop);
            TypeDropContainers = typeDropContainers;
            IsDoubled = false;
            this.IsOpenAnimation = isOpenAnimation;
        }

        private Containers.Models.Storage SetStorage(List<ItemEntry> items)
        {
            // The cell count equals the entry count; List<T> does not override GetHashCode, so the
            // storage uid suffix depends on the list instance, not its contents.
            var set = new Storage.Settings()
            {
                Size = items.Count,
                Uid = Uid + items.GetHashCode(),
            };

            var storage = new Containers.Models.Storage(set);
            for (var i = 0; i < items.Count; i++)
            {
                var entry = items[i];
                var count = entry.Count;
                // Entries with a zero or negative count leave their cell empty, so cell i still
                // corresponds to entry i.
                if (count > 0)
                {
                    storage.Cells[i].Put(_items.Get(entry.Uid), count);
                }
            }
            
            return storage;
        }

        public void AddItem(Things.Models.Item item)
        {
            // The item goes into the last cell with quantity 1, relying on the resize having added
            // that cell at the end.
            ItemsToDrop.ResizeOnDelta(1);
            ItemsToDrop.Cells[ItemsToDrop.Cells.Length - 1].Put(item, 1);
        }
    }
}
