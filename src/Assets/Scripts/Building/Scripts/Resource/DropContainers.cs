/*
 * ScriptableObject asset that lists the configured container models, with lookups that fall back
 * instead of failing and several prize generators. Lookups match a model's Uid against a type's
 * enum name or a plain uid. An unknown type falls back to the Open model, and an unknown uid to
 * the first model in the list. The generators roll each prize's quantity from its entry's
 * inclusive Min/Max range. They produce weighted random draws with repetition, the lowest-chance
 * entries, a random set of distinct entries under a chance cap, or every entry once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aptabase;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace DropContainers01.Resource
{
    [CreateAssetMenu(menuName = "Survival/DropContainers", fileName = "DropContainers")]
    public class DropContainers : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_containers")] [SerializeField]
        private List<Models.DropContainerModel> _containers;

        public Models.DropContainerModel Get(TypeDropContainers drop)
        {
            // Compared by enum name, so a model's Uid must equal the type name exactly.
            var res = _containers.Find(c => c.Uid == drop.ToString());
            if (res == null)
            {
                Debug.LogError("[DropContainers] can't find container model for type = " + drop +
                               "\nReturn 'open' container.");
            }

            return res ?? Get(TypeDropContainers.Open);
        }

        public Models.DropContainerModel Get(DropContainerComponent drop)
        {
            // The component's type name is tried first; only when no model has that name is the
            // component's own Uid used.
            var res = _containers.Find(c => c.Uid == (drop.TypeDropContainers.ToString()));

            return res ?? Get(drop.Uid);
        }

        public Models.DropContainerModel Get(string uid)
        {
            // SingleOrDefault throws InvalidOperationException when two models share the uid.
            var res = _containers.SingleOrDefault(x => x.Uid == uid);

            if (res != null)
            {
                return res;
            }

            Debug.LogErrorFormat("[DropContainers] Can't find container with uid = '{0}'\n and generate default container '{1}'",
                uid, _containers[0].Uid);
            // With an empty list this index throws ArgumentOutOfRangeException.
            return _containers[0];
        }

        /// <summary>
        /// Pair of item uid and rolled quantity returned by the prize generators.
        /// </summary>
        public class ItemWithQuantity
        {
            public string Item;
            public int Quantity;

            public ItemWithQuantity(string item, int quantity)
            {
                Item = item;
                Quantity = quantity;
            }

        }

        public List<ItemWithQuantity> GetRandomPrizesFromContainer(TypeDropContainers typeDropContainers)
        {
            List<ItemWithQuantity> droppedItems = new List<ItemWithQuantity>();
            var container = Get(typeDropContainers);
            // The count comes from the common bounds, but each prize is drawn from all Items,
            // special ones included, and the same entry can repeat.
            var prizesAmount = UnityEngine.Random.Range(container.Content.MinCommon, container.Content.MaxCommon + 1);
            for (int i = 0; i < prizesAmount; i++)
            {
                droppedItems.Add(GetRandomPizeFromContainer(typeDropContainers));
            }

            return droppedItems;
        }
        
        public ItemWithQuantity GetRandomPizeFromContainer(TypeDropContainers typeDropContainers)
        {
            var container = Get(typeDropContainers);

            // Weights are truncated to int, so fractional chances are floored; a chance of 2.7
            // counts as 2.
            int maxChance = 0;
                    
            var items = container.Content.Items;
            
            foreach (var item in items)
            {
                maxChance += (int)item.Chance;
            }

            // choice spans 0 to maxChance inclusive, and the first entry whose running sum reaches
            // it wins: with weights A=2 and B=3, choices 0 to 2 give A and 3 to 5 give B.
            int choice = UnityEngine.Random.Range(0, maxChance + 1);
            int sum = 0;

            for (int i = 0; i < items.Count; i++)
            {
                sum += (int)items[i].Chance;
                if (sum >= choice)
                {
                    return new ItemWithQuantity(items[i].Uid, UnityEngine.Random.Range(items[i].Min, items[i].Max + 1));
                }
            }

            // Reached only when Items is empty, so GetRandomPrizesFromContainer then adds null
            // entries.
            return null;
        }

        public List<ItemWithQuantity> GetRarePrizesFromContainer(TypeDropContainers typeDropContainer, int requiredPrizes)
        {
            List<ItemWithQuantity> droppedItems = new List<ItemWithQuantity>();
            var container = Get(typeDropContainer);
            // ToList copies the entries, so sorting leaves the configured order untouched.
            var items = container.Content.Items.ToList();
            items.Sort(CompareByChance);

            // Takes the first requiredPrizes entries after an ascending sort by chance, the rarest
            // ones, or all entries if there are fewer.
            for (int i = 0; i < (items.Count >= requiredPrizes ? requiredPrizes : items.Count); i++)
            {
                droppedItems.Add(new ItemWithQuantity(items[i].Uid, UnityEngine.Random.Range(items[i].Min, items[i].Max + 1)));
            }

            return droppedItems;
        }

        public List<ItemWithQuantity> GetRarePrizesFromContainer(TypeDropContainers typeDropContainer, int requiredPrizes, int maxChance)
        {
            List<ItemWithQuantity> droppedItems = new List<ItemWithQuantity>();
            var container = Get(typeDropContainer);
            var items = container.Content.Items.ToList();
            items.Sort(CompareByChance);

            // Only entries whose chance is at most maxChance qualify; because the list is sorted,
            // duplicate uids keep their lowest-chance occurrence.
            items = items.FindAll(x => x.Chance <= maxChance);
            items = RemoveDublicates(items);

            if (items.Count == 0)
            {
                return droppedItems;
            }

            // Short lists are padded with random copies of existing entries, so a uid can appear
            // more than once in the result: two entries and requiredPrizes 3 add one copy, and all
            // three are then drawn.
            if (items.Count < requiredPrizes)
            {
                var itemsLess = requiredPrizes - items.Count;
                for (int i = 0; i < itemsLess; i++)
                {
                    items.Add(items[UnityEngine.Random.Range(0, items.Count)]);
                }
            }

            // Draws without replacement; after padding, the list holds at least requiredPrizes
            // entries.
            for (int i = 0; i < requiredPrizes; i++)
            {
                int index = UnityEngine.Random.Range(0, items.Count);
                droppedItems.Add(new ItemWithQuantity(items[index].Uid, UnityEngine.Random.Range(items[index].Min, items[index].Max + 1)));
                items.RemoveAt(index);
            }

            return droppedItems;
        }

        /// <summary>
        /// Modifies the given list in place and returns it.
        /// </summary>
        private List<ItemEntry> RemoveDublicates(List<ItemEntry> entries)
        {
            List<int> indexesToRemove = new List<int>();
            for (int fl = 0; fl < entries.Count; fl++)
            {
                for (int sl = fl + 1; sl < entries.Count; sl++)
                {
                    if (entries[fl].Uid == entries[sl].Uid && !indexesToRemove.Contains(sl))
                    {
                        indexesToRemove.Add(sl);
                    }
                }
            }

            // Later duplicates are removed from the lowest index up, and each removal shifts every
            // stored index down by one: indexes [2, 4] remove index 2, become [1, 3], and index 3
            // then holds the entry originally at 4.
            indexesToRemove.Sort();

            for (int i = 0; i < indexesToRemove.Count; i++)
            {
                entries.RemoveAt(indexesToRemove[i]);
                for (int j = 0; j < indexesToRemove.Count; j++)
                {
                    indexesToRemove[j]--;
                }
            }
            return entries;
        }
        
        public List<ItemWithQuantity> GetAllPrizes(TypeDropContainers typeDropContainer)
        {
            List <ItemWithQuantity> droppedItems = new List<ItemWithQuantity>();
            var container = Get(typeDropContainer);
            var items = container.Content.Items;

            for (int i = 0; i < items.Count; i++)
            {
                // Every entry appears exactly once, regardless of chance and the Special flag.
                droppedItems.Add(new ItemWithQuantity(items[i].Uid, UnityEngine.Random.Range(items[i].Min, items[i].Max + 1)));
            }

            return droppedItems;
        }

        /// <summary>
        /// Ascending by chance, so the rarest entries sort first.
        /// </summary>
        private int CompareByChance(ItemEntry x, ItemEntry y) => x.Chance.CompareTo(y.Chance);

        public override void Clear()
        {
            _containers.Clear();
        }
    }
}
