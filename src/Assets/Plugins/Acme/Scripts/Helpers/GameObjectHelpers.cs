/*
 * Null-tolerant extensions that switch a GameObject on or off, either directly or through one of
 * its MonoBehaviours. Unity's bool conversion treats destroyed objects as null too, so calls on
 * them do nothing.
 */
using UnityEngine;

namespace Acme.Helpers
{
    public static class GameObjectHelpers
    {
        /// <summary>
        /// Toggles the whole GameObject, not the component's enabled flag.
        /// </summary>
        public static void Activate(this MonoBehaviour monoBehaviour)
        {
            if (monoBehaviour)
            {
                monoBehaviour.gameObject.SetActive(true);
            }
        }

        public static void Deactivate(this MonoBehaviour monoBehaviour)
        {
            if (monoBehaviour)
            {
                monoBehaviour.gameObject.SetActive(false);
            }
        }

        public static void Activate(this GameObject gameObject)
        {
            if (gameObject)
            {
                gameObject.SetActive(true);
            }
        }

        public static void Deactivate(this GameObject gameObject)
        {
            if (gameObject)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
