/*
 * Identifies an island by island and archipelago numbers, with a uid text "archipelago.island"
 * built on first use. Equality and hashing look at the island number only.
 */
using System;

namespace Survival.Activities
{
    [Serializable]
    public class Index
    {
        private const int TutorialArchipelago = 0;
        private const int TutorialIsland = 1;

        public int Archipelago;
        public int Island;

        /// <summary>
        /// Not serialized, so it is rebuilt after loading; changing the numbers after it is built
        /// keeps the old uid until Initialize runs again.
        /// </summary>
        [NonSerialized] private string _uid;

        public Index()
        {
        }

        public Index(int island, int archipelago = 0)
        {
            Island = island;
            Archipelago = archipelago;
        }

        public static Index GetTutorial()
        {
            return new Index(TutorialIsland, TutorialArchipelago);
        }

        /// <summary>
        /// Archipelago defaults to 0, so new Index(5) counts as tutorial.
        /// </summary>
        public bool IsTutorial()
        {
            return Archipelago == TutorialArchipelago;
        }

        public int GetNumber()
        {
            return Island;
        }

        public void Initialize()
        {
            // GetTutorial() gives the uid "0.1".
            _uid = $"{Archipelago}.{Island}";
        }

        public string GetUid()
        {
            if (_uid == null)
            {
                Initialize();
            }

            return _uid;
        }

        public override string ToString()
        {
            return GetUid();
        }

        public override bool Equals(object obj)
        {
            // Archipelago is not compared: Index(1, 0) equals Index(1, 2).
            return obj is Index other && other.Island == Island;
        }

        public override int GetHashCode()
        {
            return Island;
        }

        public static bool operator ==(Index a, Index b)
        {
            // Null on both sides is equal; null against an instance is not, on either side.
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(Index a, Index b)
        {
            return !(a == b);
        }
    }
}
