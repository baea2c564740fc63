/*
 * Serializable ad record. Its title, description, image and icon strings come from serialized
 * private fields and are exposed read-only. It also carries runtime state (id, timestamp, clicked,
 * visible) and a loaded texture set from code, which Dispose releases.
 */
using System;
using UnityEngine;

namespace Acme.NativeAdvertising
{
    [Serializable]
    public class NativeAdvertiseData
    {
        [SerializeField] private string title;
        [SerializeField] private string description;
        [SerializeField] private string image;
        [SerializeField] private string icon;

        public int Id { get; set; }
        public long Timestamp { get; set; }
        public bool Clicked { get; set; }
        public bool Visible { get; set; }

        public Texture2D Texture { get; set; }

        public string Title => title;
        public string Description => description;
        public string Image => image;
        public string Icon => icon;

        private static int current;

        public static NativeAdvertiseData Test()
        {
            return null;
        }

        public void Dispose()
        {
            if (Texture != null)
            {
                // Destroying the texture frees its native memory. Clearing the property makes a
                // second Dispose do nothing, and UnloadUnusedAssets then frees assets that nothing
                // references any more.
                UnityEngine.Object.Destroy(Texture);
                Texture = null;
                Resources.UnloadUnusedAssets();
            }
        }
    }
}
