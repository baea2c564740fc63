/*
 * Grows the backpack container to its next configured size. Extend asks the settings for the size
 * that follows the backpack's current cell count and resizes through the containers factory; a
 * returned 0 means there is no further size, and nothing changes.
 */
using Containers;
using Containers.Controllers;
using Survival.Drag;
using Zenject;

namespace DefaultNamespace.ModernShop.Other
{
    public class BackpackExtender
    {
        private readonly IStorage _inventory;
        private readonly ContainersFactory _containersFactory;
        private readonly ExtendableBackpackSettings _settings;

        public BackpackExtender([Inject(Id = "backpack")]IStorage inventory, ContainersFactory containersFactory, ExtendableBackpackSettings settings)
        {
            _inventory = inventory;
            _containersFactory = containersFactory;
            _settings = settings;
        }

        public void Extend()
        {
            var newSize = _settings.NextSize("Backpack", _inventory.Cells.Length);
            if (newSize == 0)
            {
                return;
            }
            _containersFactory.ResizeBackpack(newSize);
        }
    }
}
