/*
 * Talks to a native ad SDK through a bridge object and keeps an in-memory list of ads that are
 * handed out in rotation. Get asks for a new ad while the list holds fewer than the smaller of
 * Cache (5) and the total the SDK reports. It asks the SDK to load more once TimeToLive seconds
 * have passed since the last request, and it drops ads that were clicked or are older than
 * TimeToLive. It then returns the next cached ad round-robin. Click and ItVisible forward an index
 * to the SDK, and the Call and Get<T> helpers are thin wrappers over the bridge's Invoke.
 */
using System;
using System.Collections.Generic;
using Extentons.Bridge;
using UnityEngine;

namespace Acme.NativeAdvertising
{
    public class NativeSdk
    {
        private const int Cache = 5;
        /// <summary>
        /// Compared against GetTimestamp differences. Ads older than this are dropped, and more ads
        /// are requested once this long has passed since the last request.
        /// </summary>
        private const int TimeToLive = 150;
        private int _last;
        private int _used;
        private AndroidJavaObject _proxy;
        private INativeBridge _bridge;
        /// <summary>
        /// This is -1 before any request, so the first Get that reaches the expiry check calls
        /// Refresh.
        /// </summary>
        private long _lastRequest = -1;
        private readonly List<NativeAdvertiseData> _advertise = new List<NativeAdvertiseData>();
        /// <summary>
        /// Overwritten with the SDK's total on every read of Available.
        /// </summary>
        private int _available = -1;

        private const string SdkClassName = "sdk.ad.NativeAd";
        private static readonly AndroidJavaClass SdkClass = new AndroidJavaClass(SdkClassName);


        public void Initialize()
        {
        }


        public bool IsInitialized
        {
            get
            {
                // The SDK is asked on every read. While it is not initialized, each read also
                // requests more ads and restamps the last request time.
                if (Get<bool>("isInitialized"))
                    return true;

                Refresh();
                return false;
            }
        }


        /// <summary>
        /// The SDK total minus ads handed out but no longer cached. For example, a total of 10 with
        /// _used 4 and 2 cached gives 10 - 2 = 8, which counts as available.
        /// </summary>
        public bool IsAvailable => Available - (_used - _advertise.Count) > 0;

        public int Available => _available = Get<int>("getTotalCount");

        private static long GetTimestamp()
        {
            // ToFileTime counts 100-nanosecond ticks from the file-time epoch, so dividing by 10^7
            // gives whole seconds. Only differences between these values are used.
            return DateTime.UtcNow.ToFileTime() / (long) 1e7;
        }

        public NativeAdvertiseData Get()
        {
            // Reading Available calls into the SDK each time. While the list is below min(5,
            // total), a new ad is requested instead of a cached one being reused.
            if (_advertise.Count < Mathf.Min(Cache, Available))
 
            {
                return GetNew();
            }

            var timestamp = GetTimestamp();
            if (timestamp - _lastRequest > TimeToLive)
                Refresh();

            for (int i = 0; i < _advertise.Count; i++)
            {
                // After removing one ad, the method recurses and restarts the scan. Expired ads
                // are therefore dropped one per level until none remain, and the recursion can
                // also take the new-ad branch if the list fell below its target.
                if (_advertise[i].Clicked || timestamp - _advertise[i].Timestamp > TimeToLive)
                {
                    _advertise[i].Dispose();
                    _advertise.RemoveAt(i);
                    return Get();
                }
            }

            // Reached with an empty list when min(5, total) is 0, for example when the SDK reports
            // zero ads.
            if (_advertise.Count == 0)
                return GetNew();

            // _last keeps growing across calls, and the modulo picks the next ad. For example,
            // _last 7 with 3 ads cached returns index 1.
            return _advertise[_last++ % _advertise.Count];
        }

        public void Click(int index)
        {
            Call("sendClick", index);
        }

        public void ItVisible(int index)
        {
            Call("sendImpression", index);
        }

        private void Refresh()
        {
            Call("loadMore");
            // The stamp is taken after the call, so the next Refresh from Get waits a full
            // TimeToLive.
            _lastRequest = GetTimestamp();
        }

        private NativeAdvertiseData GetNew()
        {
            return null;
        }

        private void Call<T>(string name, T value)
        {
            _bridge.Invoke(name, value);
        }

        private void Call(string name)
        {
            _bridge.Invoke(name);
        }

        private T Get<T>(string name)
        {
            return _bridge.Invoke<T>(name);
        }
    }
}
