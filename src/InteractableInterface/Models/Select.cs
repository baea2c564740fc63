/*
 * A serializable pair of path and component uid, copied from a component data's IComponent.
 */
using InteractableInterface.Models;

namespace InteractableInterface
{
    [System.Serializable]
    public struct Select
    {
        public string Path;
        public string ComponentUid;

        public Select(ComponentData data)
        {
            Path = data.IComponent.Path;
            ComponentUid = data.IComponent.ComponentUid;
        }
    }
}
