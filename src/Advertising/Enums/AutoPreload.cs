/*
 * Bit flags for ad preloading; OR them, so 3 means both.
 */
namespace Advertising.Enums
{
    public static class AutoPreload
    {
        public static readonly int Interstitial = 1;
        public static readonly int Video = 2;
    }
}
