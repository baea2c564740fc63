/*
 * Loads a sprite from Resources by name, giving null for a null or empty name.
 */
using UnityEngine;

namespace Other.UISupport
{
    public static class UIAtlases
    {
        public static Sprite GetSprite(string name)
        {
            return string.IsNullOrEmpty(name) ? null : Resources.Load<Sprite>(name);
        }
    }
}
