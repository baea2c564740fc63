/*
 * Serializable drop entry: an item name, a Min and Max amount, and a Probality value.
 */
namespace Survival.Islands.ResOnIsland
{
    [System.Serializable]
    public class DropsInRes
    {
        public string Item;
        public int Min;
        public int Max;
        public int Probality;
    }
}
