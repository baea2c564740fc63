/*
 * Converts seconds into a dublon price of one per started minute.
 */
using UnityEngine;

namespace Plugins.Extensions.Acme.Utils
{
    public static class Cost
    {
        private const float SecondsPerDublon = 60f;

        public static int GetInt(this int seconds)
        {
            return GetInt((float)seconds);
        }

        public static int GetInt(this float seconds)
        {
            // For example, 61 seconds costs 2, and zero or negative seconds cost 0.
            return seconds <= 0f ? 0 : Mathf.CeilToInt(seconds / SecondsPerDublon);
        }
    }
}
