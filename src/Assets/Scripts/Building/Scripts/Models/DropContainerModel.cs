/*
 * Serialized configuration of one container type, plus the roll of its contents. GetEntries splits
 * Items into common and special pools by the Special flag and draws a random count for each pool
 * from its inclusive Min/Max range. SetEntries then picks that many distinct entries by weighted
 * chance without replacement. Entries named "Nothing" can be picked to use up a draw without
 * adding an item. The configured Items list is only read, because picking works on the local
 * pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Models;
using UnityEngine;

namespace DropContainers01.Models
{
    [Serializable]
    public class DropContainerModel
    {
        public string Uid;
        public bool IsAnimation;
        [HideInInspector] public string Name;
        public Container Content;


        [Serializable]
        public class Container
        {
            public string Icon;

            /// <summary>
            /// Inclusive bounds for how many common entries GetEntries picks; the defaults pick
            /// exactly one.
            /// </summary>
            public int MinCommon = 1;
            public int MaxCommon = 1;

            /// <summary>
            /// Special bounds default to 0, so no special entries are picked unless configured.
            /// </summary>
            public int MinSpecial;
            public int MaxSpecial;

            public List<ItemEntry> Items;

            public List<ItemEntry> GetEntries()
            {
                List<ItemEntry> common = new List<ItemEntry>();
                List<ItemEntry> special = new List<ItemEntry>();
                foreach (var e in Items)
                {
                    if (e.Special) special.Add(e);
                    else common.Add(e);
                }

                // The integer Random.Range excludes its upper bound, hence the +1: Min 1 and Max 3
                // yield 1, 2 or 3.
                var attemptCommon = UnityEngine.Random.Range(MinCommon, MaxCommon + 1);
                ItemEntry[] commonEnt = SetEntries(common, attemptCommon);

                var attemptSpecial = UnityEngine.Random.Range(MinSpecial, MaxSpecial + 1);
                ItemEntry[] specialEnt = SetEntries(special, attemptSpecial);

                List<ItemEntry> res = new List<ItemEntry>();
                res.AddRange(commonEnt);
                res.AddRange(specialEnt);

                return res;
            }


            private ItemEntry[] SetEntries(List<ItemEntry> items, int attempts)
            {
                // Asking for more picks than entries is logged and clamped, because each entry can
                // be picked at most once.
                if (attempts > items.Count)
                {
                    Debug.LogErrorFormat(
                        "[DropContainerModel] check your 'Containers' table or 'DropContainers.asset'!\n " +
                        "Какой то контейнер имеет генерируемое кол-во позиций({0}) больше чем возможное число предметов({1}).",
                        attempts, items.Count);
                    attempts = items.Count;
                }

                var maxChance = 0f;
                var entityCount = 0;
                var arr = new ItemEntry[attempts];

                for (int i = 0, cnt = items.Count; i < cnt; i++)
                {
                    maxChance += items[i].Chance;
                }

                // With no entries or a total chance of zero, no draw is made and an empty array is
                // returned.
                if (items.Count > 0 && maxChance > 0)

                {
                    while (attempts > 0 && maxChance > 0)
                    {
                        // Roulette selection over cumulative ranges: with A=1 and B=3, a draw of
                        // 2.5 misses A's [0,1) and lands in B's [1,4). If the draw equals
                        // maxChance, no range contains it, nothing is removed and the loop draws
                        // again.
                        var diff = UnityEngine.Random.Range(0.0f, maxChance);

                        var chance = 0f;
                        for (int i = 0, cnt = items.Count; i < cnt; i++)
                        {
                            if (diff >= chance && diff < chance + items[i].Chance)
                            {
                                // A picked "Nothing" consumes a draw and shrinks the result by one
                                // slot instead of filling it.
                                if (items[i].Uid == "Nothing")
                                {
                                    Array.Resize(ref arr, arr.Length - 1);
                                }
                                else
                                {
                                    arr[entityCount] = items[i];
                                    entityCount++;
                                }

                                // Removing the pick and recomputing the total makes the next draw
                                // choose among the remaining entries only; this list is the local
                                // pool from GetEntries, not Items.
                                items.RemoveAt(i);
                                attempts--;
                                maxChance = 0f;
                                foreach (var rest in items) maxChance += rest.Chance;
                                break;
                            }

                            chance += items[i].Chance;
                        }
                    }
                }

                // Trims slots left empty when the pool's total chance reaches zero before all
                // draws are used.
                Array.Resize(ref arr, entityCount);
                return arr;
            }
        }
    }
}
