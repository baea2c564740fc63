/*
 * Unity-side entry to a native Android ad and analytics layer, reached through AndroidBridge
 * wrappers around Java objects. Zenject calls Initialize, which keeps the object across scene
 * loads, hides it, fetches the analytics bridge and counts one step toward the conversion event.
 * Ad bridges are fetched on demand, analytics calls forward to the native Send method, and
 * OnVideoFinished relays to an optional C# callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;

namespace Acme.Ad
{
    public class AdSdk : MonoBehaviour
    {
        private AndroidBridge _proxy;
        private AndroidBridge _analytics;

        private static int Conversions
        {
            get => PlayerPrefs.GetInt("conversions", 0);
            set => PlayerPrefs.SetInt("conversions", value);
        }

        [Inject]
        private void Initialize()
        {
            // Throws when _proxy is already set on this instance.
            if (_proxy != null)
            {
                throw new Exception("Only one instance of Sdk per game.");
            }

            DontDestroyOnLoad(gameObject);
            gameObject.name = "AdSdk";
            gameObject.hideFlags = HideFlags.HideInHierarchy;
            _analytics = new AndroidBridge(_proxy.Get<AndroidJavaObject>("GetAnalytics"));
            Conversion();
        }

        /// <summary>
        /// Each access fetches a fresh Java object and wraps it in a new bridge; nothing is cached.
        /// </summary>
        public AndroidBridge Interstitial => new AndroidBridge(_proxy.Get<AndroidJavaObject>("GetInterstitial"));
        public AndroidBridge Video => new AndroidBridge(_proxy.Get<AndroidJavaObject>("GetVideo"));
        public AndroidBridge Banner => new AndroidBridge(_proxy.Get<AndroidJavaObject>("GetBanner"));

        public void Event(string value)
        {
            _analytics.Invoke("Send", value);
        }

        public void Event(string value, Dictionary<string, string> data)
        {
            _analytics.Invoke("Send", value, FromDictionaryToJson(data));
        }

        public void Event(string value, string data)
        {
            _analytics.Invoke("Send", value, data);
        }

        public string FromDictionaryToJson(Dictionary<string, string> dictionary)
        {
            // Values are written as quoted strings exactly as given; for example a→1, b→2 becomes
            // {"a":"1","b":"2"}, and an empty dictionary gives {}.
            var keyValuePairs = dictionary.Select(kvp => string.Format("\"{0}\":\"{1}\"", kvp.Key, kvp.Value)).ToArray();
            return "{" + string.Join(",", keyValuePairs) + "}";
        }

        public void Conversion()
        {
            // The count lives in PlayerPrefs across launches; when it reaches 3 the native
            // Conversion call fires and the counter restarts at 0. For example, a stored 2 becomes
            // 3, fires, then drops to 0.
            Conversions++;
            if (Conversions == 3)
            {
                _analytics.Invoke("Conversion");
                Conversions = 0;
            }
        }

        public Action OnVideoFinishedCallback;

        /// <summary>
        /// The string argument is ignored; only the callback, if one is set, is invoked.
        /// </summary>
        public void OnVideoFinished(string value)
        {
            if (OnVideoFinishedCallback != null)
            {
                OnVideoFinishedCallback();
            }
        }
    }
}
