/*
 * Component tagging a scene object with a resource type and a hidden Tool string.
 */
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
    public class ResOnIslandComponentMarker : MonoBehaviour
    {
        public Model.ResType Type;

        [HideInInspector] public string Tool;
    }
}
