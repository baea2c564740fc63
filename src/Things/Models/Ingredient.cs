/*
 * Pairs a thing with an amount; Items.Inject fills the unserialized Item link.
 */
using System;

namespace Things.Models
{
    [Serializable]
    public class Ingredient
    {
        public ThingType Thing;
        public int Amount;
        [NonSerialized] public Item Item;
    }
}
