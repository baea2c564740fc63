/*
 * Serializable definition of one item type: id, category, use, icons, stacking, durability, price
 * and flags, plus nested settings for consuming and building it. OnConsume and OnBuild start as
 * new objects, so a fresh Item has both, and Is matches through ThingType's Uid comparison.
 */
using System;
using Things.Enums;

namespace Things.Models
{
    [Serializable]
    public class Item
    {
        [Serializable]
        public class Consume
        {
            public bool Remove = true;
            public string Replacement;
            public int Hunger;
            public int Thirst;
        }

        [Serializable]
        public class Build
        {
            public string Element;
        }

        public ThingType Uid;
        public ThingClass Kind;
        public ThingUse Use;
        public string Icon;
        public string BackgroundIcon;
        public int StackSize = 1;
        public int Durability;
        public int Price = 1;
        public bool IsDesctructable = true;
        public bool IsSpecial;
        public bool Single;
        public Consume OnConsume = new Consume();
        public Build OnBuild = new Build();

        public bool Is(ThingType type)
        {
            return Uid == type;
        }
    }
}
