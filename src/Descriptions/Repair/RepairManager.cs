/*
 * Re-applies a cell's own thing and quantity, then raises its durability update.
 */
using Containers.Models;

namespace Repair
{
    public class RepairManager
    {
        public void Open(Cell cell)
        {
            // Cells that are missing or hold no thing are left untouched.
            if (cell == null || cell.Thing == null)
            {
                return;
            }

            cell.Set(cell.Thing, cell.Quantity);
            // Nothing is raised when no handler is attached.
            cell.OnUpdateDurability?.Invoke();
        }
    }
}
