/*
 * A map panel that reports its world position and can be switched by a state flag.
 */
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Map
{
    public interface ILocation : IPanel
    {
        Vector3 GetPosition();
        void SetState(bool state);
    }
}

namespace Survival.Map.Locations
{
}
