/*
 * Serializable drop settings for one archipelago: Range fields for drops and three chest kinds,
 * plus a fixed main-chest count.
 */
using Survival.Helpers;

namespace Survival.Islands.Data.Drop
{
	[System.Serializable]
    public class DropsModel
    {    
        public int Archipelago;
        public Range Drop;
		public Range Chest;
		public Range ClosedChest;
        public Range Closed2Chest;
        public int MainChest;
    }
}
