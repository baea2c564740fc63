/*
 * Serializable station data: an id, a kind, a slot count, and cost, recipe and upgrade arrays that
 * start empty, not null.
 */
using System;
using Survival.Models;

namespace Survival01
{
    [Serializable]
    public class Station
    {
        public string Uid;
        public string Kind;
        public int Slots;
        public int[] SlotCosts = new int[0];
        public StationRecipe[] Recipes = new StationRecipe[0];
        public StationUpgrade[] Upgrades = new StationUpgrade[0];
    }
}
