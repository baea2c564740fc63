/*
 * Consumes the selected stack item. IsActual caches whether the game is unpaused and the selected
 * slot holds something the consumator accepts, and Check returns that cached answer. Act consumes
 * the slot and fires the container's storage signal so listeners see the change.
 */
using Containers.Controllers;
using Things.Enums;
using Survival.Interfaces;
using Survival.Windows;

namespace Survival.Activities
{
    public class Consume : IActivityOld
    {
        private readonly StackContainer _container;
        private readonly Consumator _consumator;
        
        private bool _isCheck;

        public Consume(StackContainer container, Consumator consumator)
        {
            _container = container;
            _consumator = consumator;
        }

        public ThingUse Type => ThingUse.Consume;
        public string Icon => string.Empty;
        public int Priority => 0;

        public bool IsActual(ScreenState state)
        {
            _isCheck = state != ScreenState.Pause && _container.Selected() != null &&
                       _consumator.Consumable(_container.Selected().Thing);
            return _isCheck;
        }

        public void Act()
        {
            _consumator.Consume(_container.Selected());
            _container.Storage.Fire();
        }

        public bool Check() => _isCheck;
    }
}
