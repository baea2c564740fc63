/*
 * Zenject signal that carries one InventoryObserver.Data value to its listeners.
 */
using Survival.Controllers;
using Zenject;

namespace Survival.Signals
{
    public class AddItemGroup : Signal<InventoryObserver.Data, AddItemGroup>
    {
    }
}
