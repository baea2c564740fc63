/*
 * A serializable pickable whose uid is its Name. GetEntries lazily rolls each item's Chance
 * independently, so every enumeration can yield a different subset of Items.
 */
using System;
using System.Collections.Generic;

namespace Survival.Models
{
    [Serializable]
    public class PickableRandom : IPickable
    {
        public string Name;
        public bool IsSpecial;
        public bool IsAvailable = true;
        public float ChanceToSpawn = 1f;
        public List<ItemEntry> Items = new List<ItemEntry>();

        public string Uid => Name;
        public bool Special => IsSpecial;

        public IEnumerable<IItemEntry> GetEntries()
        {
            foreach (var item in Items)
            {
                // Random.value lies in [0, 1], so any entry with a Chance of 1 or more always
                // passes.
                if (UnityEngine.Random.value <= item.Chance)
                {
                    yield return item;
                }
            }
        }
    }
}
