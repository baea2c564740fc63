/*
 * Raises its own parameterless OnDestroy event whenever the base class reports the object
 * destroyed, and carries a Uid and a drop container type alongside.
 */
using System;

namespace DropContainers01
{
    public class DropContainerComponent : DestroyNotifier
    {
        public string Uid;
        public TypeDropContainers TypeDropContainers;

        public event Action OnDestroy;

        protected override void Destroyed()
        {
            // Nothing happens when no handler is subscribed.
            OnDestroy?.Invoke();
        }
    }
}
