/*
 * Scene anchors for an island's player spawn point and view transform.
 */
using UnityEngine;

namespace Survival.Islands.Data
{
    public class IslandPoints : MonoBehaviour
    {
        public Transform PlayerSpawn;
        public Transform View;
    }
}
