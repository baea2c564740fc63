/*
 * Configures and starts the Appodeal SDK for interstitial, rewarded video and banner ads. The
 * preload mask is decoded into per-format flags that drive auto-caching. A single listener on a
 * new GameObject receives the SDK's video and interstitial callbacks and is passed to the
 * providers. Each provider is created once and then returned on every later request.
 */
namespace Advertising.Controllers
{
    using Advertising.AppoD;
    using Advertising.Enums;
    using Advertising.Interfaces;
    using AppodealAds.Unity.Api;
    using UnityEngine;

    public class AppodealController : IAdvertiseController
    {
        private readonly AppodealListener _sdkListener;

        private IAdvertiseProvider _videoAd;
        private IAdvertiseProvider _interstitalAd;
        private IBannerProvider _bannerAd;

        private bool _autoPreloadVideo;
        private bool _autoPreloadInterstitial;

        public AppodealController(string key, int autopreload) {
            var o = new GameObject();
            _sdkListener = o.AddComponent<AppodealListener>();

            // Bit test against the AutoPreload values, where Video is 2 and Interstitial is 1: a
            // mask of 2 enables video only, 3 enables both, and 0 enables neither.
            _autoPreloadVideo = (autopreload & AutoPreload.Video) > 0;
            _autoPreloadInterstitial = (autopreload & AutoPreload.Interstitial) > 0;

            Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, _autoPreloadVideo);
            Appodeal.setAutoCache(Appodeal.INTERSTITIAL, _autoPreloadInterstitial);
            // Banners are always auto-cached, whatever the mask says.
            Appodeal.setAutoCache(Appodeal.BANNER, true);

            Appodeal.setTabletBanners(true);
            Appodeal.setBannerAnimation(false);
            Appodeal.setBannerBackground(false);
            Appodeal.disableLocationPermissionCheck();

            Appodeal.disableNetwork("yandex");
            Appodeal.disableNetwork("amazon_ads");
            Appodeal.disableNetwork("inmobi");
            Appodeal.disableNetwork("startapp");
            Appodeal.disableNetwork("mailru");
            Appodeal.disableNetwork("mobvista");

            Appodeal.initialize(key, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO | Appodeal.BANNER);
            // The same listener handles both formats, so its handlers must tell the video and
            // interstitial events apart.
            Appodeal.setRewardedVideoCallbacks(_sdkListener);
            Appodeal.setInterstitialCallbacks(_sdkListener);
            
            // Builds all three providers up front, so the accessors return these same instances
            // from then on.
            Video();
            Interstitial();
            Banner();
        }

        public IAdvertiseProvider Video()
        {
            // The preload flag fixed in the constructor is handed to the provider when it is first
            // created.
            return _videoAd ?? (_videoAd = new AppodealRewardedVideoProvider(_sdkListener, _autoPreloadVideo));
        }

        public IAdvertiseProvider Interstitial()
        {
            return _interstitalAd ?? (_interstitalAd = new AppodealInterstitialProvider(_sdkListener, _autoPreloadInterstitial));
        }

        public IBannerProvider Banner()
        {
            return _bannerAd ?? (_bannerAd = new AppodealBannerProvider());
        }

        public INativeProvider Native()
        {
            return null;
        }
    }
}
