/*
 * Returns a GameObject to use for a given uid string.
 */
using UnityEngine;

namespace Survival.Controllers
{
    public interface IPrefabProvider
    {
        GameObject Get(string uid);
    }
}
