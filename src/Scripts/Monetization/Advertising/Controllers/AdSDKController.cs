/*
 * Routes ad calls to a Java class through Unity's Android bridge, with a listener component in the
 * scene receiving callbacks. The constructor builds both; the callback overload of ShowAppwall
 * stores its delegate on the listener, then shows the appwall.
 */
namespace Advertising.Controllers
{
    using System;
    using Advertising.AdSDK;
    using Advertising.Enums;
    using Advertising.Interfaces;
    using UnityEngine;
    using AppodealAds.Unity.Api;

    public class AdSDKController : IAdvertiseController
    {
        private readonly AdSDKListener _sdkListener;
        private readonly AndroidJavaObject _proxy;
        
        private IAdvertiseProvider _videoAd;
        private IAdvertiseProvider _interstitalAd;
        private IBannerProvider _bannerAd;
        private INativeProvider _nativeAd;

        private bool _autoPreloadVideo;
        private bool _autoPreloadInterstitial;

        public AdSDKController(int autopreload)
        {
            var o = new GameObject();
            _sdkListener = o.AddComponent<AdSDKListener>();
            // AndroidJavaClass derives from AndroidJavaObject, so it fits this field, and
            // CallStatic on it reaches the Java class's static methods.
            _proxy = new AndroidJavaClass("sdk.ad.AdvertiseProxy");
        }

        public IAdvertiseProvider Video()
        {
            return null;
        }

        public IAdvertiseProvider Interstitial()
        {
            return null;
        }

        public IBannerProvider Banner()
        {
            return null;
        }

        public INativeProvider Native()
        {
            return null;
        }

        public void ShowAppwall(string title)
        {
            _proxy.CallStatic("showAppwall", title);
        }

        public void ShowAppwall(string title, Action<int> onAddTooth)
        {
            // Set before showing so the listener already holds it when the appwall reports back;
            // each call replaces the earlier delegate.
            _sdkListener.OnAppWall = onAddTooth;
            ShowAppwall(title);
        }
    }
}
