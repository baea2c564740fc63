/*
 * Serializable item entry whose Uid is its Name and whose Count draws a new value on each read
 * from Min to Max inclusive, so 1 and 3 give 1, 2 or 3.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
    [Serializable]
    public class ItemEntry : IItemEntry
    {
        public string Name;
        public int Min;
        public int Max;
        public bool IsSpecial;
        public float Chance = 1f;
        public string Uid => Name;
        public int Count => UnityEngine.Random.Range(Min, Max + 1);
        public bool Special => IsSpecial;
    }
}
