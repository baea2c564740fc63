/*
 * Counts destructible, non-special items in three places at game over: the player's inventory,
 * every "ChestNormal" station, and the first five filled backpack cells. It stores the three
 * totals as one ItemsForGameOver object under SAVED_ITEMS_QUANTITY and saves. The Clear methods
 * empty the inventory, the belt plus backpack cells past the fifth, or the chests. The counts
 * therefore reflect contents only at the moment ScoreQuantity runs.
 */
using Containers.Controllers;
using Containers.Models;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Containers;
using Survival.Controllers;
using Survival.Models;

namespace DefaultNamespace.Survival.GameOver
{
    public class ScoreItemsForGameOver
    {
        private readonly StackContainer _inventory;
        private readonly IDataService _dataService;
        private readonly StationManager _stationManager;

        /// <summary>
        /// Key under which ScoreQuantity stores the ItemsForGameOver record.
        /// </summary>
        public const string SAVED_ITEMS_QUANTITY = "saved.items.quantity.for.game.over";

        [System.Serializable]
        public class ItemsForGameOver
        {
            public int InInventory;
            public int InChest;
            public int InInventory5Cells;
        }

        public ScoreItemsForGameOver(StackContainer inventory, IDataService dataService, StationManager stationManager)
        {
            _inventory = inventory;
            _dataService = dataService;
            _stationManager = stationManager;
        }

        public void ScoreQuantity()
        {
            var formulaObject = new ItemsForGameOver();

            // Null cells and cells without a Thing are skipped, and quantities are summed. For
            // example, stacks of 3 and 2 destructible items plus a special stack of 5 give 5.
            formulaObject.InInventory = _inventory.Storage.Cells.Where(t => t != null && t.Thing != null && t.Thing.IsDesctructable && !t.Thing.IsSpecial).Sum(t => t.Quantity);

            formulaObject.InChest = 0;
            // Every station found under this uid adds to one running total, and null entries are
            // skipped.
            var findStations = _stationManager.FindStations("ChestNormal");
            foreach (var station in findStations)
            {
                if (station != null)
                {
                    formulaObject.InChest += station.StorageInput.Cells.Where(t => t != null && t.Thing != null && t.Thing.IsDesctructable && !t.Thing.IsSpecial).Sum(t => t.Quantity);                    
                }
            }

            formulaObject.InInventory5Cells = GetItemsIn5Cells();

            // The data service is saved right after the object is set, so the totals are persisted
            // at once.
            _dataService.SetObject(SAVED_ITEMS_QUANTITY, formulaObject);
            _dataService.Save();
        }

        private int GetItemsIn5Cells()
        {
            // The inventory storage must be a SuperStorage with a child container whose Uid is
            // "Backpack". Otherwise the cast or the method call throws.
            var superStorage = (SuperStorage)_inventory.Storage;

            var storage = (Storage)superStorage.Containers.Find(x => x.Uid == "Backpack");

            return storage.GetItemsQuantityInFirstFilledCells(5);
        }
        
        public void ClearThingsInventory()
        {
            _inventory.Clear();
        }

        public void ClearAllThingsInventory()
        {
            _inventory.ClearAll();
        }

        public void ClearAfter5CellsInventory()
        {
            // The belt is emptied entirely, while the backpack keeps its first five cells, which
            // matches the cells counted by GetItemsIn5Cells.
            var superStorage = (SuperStorage)_inventory.Storage;
            
            var belt = superStorage.Containers.Find(x => x.Uid == "Belt");
            belt.Clear(false);
            
            var storage = (Storage)superStorage.Containers.Find(x => x.Uid == "Backpack");

            storage.ClearAfterCells(5);
        }

        public void ClearAllThingsChest()
        {
            var findStations = _stationManager.FindStations("ChestNormal");
            foreach (var station in findStations)
            {
                if (station != null)
                {
                    station.StorageInput.Clear(false);
                }
            }
        }
    }
}
