// Stand-in for Appodeal's Unity plugin: no ad ever loads or shows, and no listener is ever called.
namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int BANNER_TOP = 16;
        public const int REWARDED_VIDEO = 128;

        /// <summary>
        /// Keeps neither the key nor the types; the real plugin starts its SDK here and can begin
        /// caching ads.
        /// </summary>
        public static void initialize(string appKey, int adTypes) { }
        public static void setAutoCache(int adTypes, bool autoCache) { }
        public static void setTabletBanners(bool value) { }
        public static void setBannerAnimation(bool value) { }
        public static void setBannerBackground(bool value) { }
        public static void disableLocationPermissionCheck() { }
        public static void disableNetwork(string network) { }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { }
        public static void cache(int adTypes) { }
        public static bool isLoaded(int adTypes) => false;
        public static bool show(int adTypes) => false;
        public static void hide(int adTypes) { }
        public static void onResume() { }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient
    {
    }
}

namespace AppodealAds.Unity.Android
{
    using AppodealAds.Unity.Common;

    public class AndroidAppodealClient : IAppodealAdsClient
    {
    }
}
