/*
 * Gives the screen aspect ratio.
 */
using UnityEngine;

namespace Utils01
{
    public static class AspectRatioUtils
    {
        public static float Aspect()
        {
            // Width is divided by height as floats, so 1920 by 1080 gives about 1.78.
            return (float)Screen.width / Screen.height;
        }
    }
}
