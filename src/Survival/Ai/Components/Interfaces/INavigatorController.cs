/*
 * A write-only destination point, inherited by IMover.
 */
using UnityEngine;

namespace Survival.Ai.Components.Interfaces
{
    public interface INavigatorController
    {
        Vector3 Point { set; }
    }
}
