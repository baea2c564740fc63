/*
 * A settings asset giving the length of a world day in seconds.
 */
using UnityEngine;

namespace Other
{
    [CreateAssetMenu(menuName = "Settings/World time", fileName = "WorldTime")]
    public class WorldTime : ScriptableObject
    {
        public float SecondsInDay = 1200f;
    }
}
