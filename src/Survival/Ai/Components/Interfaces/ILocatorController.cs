/*
 * A write-only receiver for a locate flag and a target position, handed to ILocator.
 */
using UnityEngine;

namespace Survival.Ai.Components.Interfaces
{
    public interface ILocatorController
    {
        bool Locate { set; }
        Vector3 LocateTarget { set; }
    }
}
