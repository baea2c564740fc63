/*
 * Single hidden, persistent receiver for string messages from the native ad SDK: VIDEO and
 * INTERSTITIAL pass their state text to the assigned handler, and APPWALL parses a coin count
 * before passing it on. Later duplicates destroy themselves in Awake.
 */
using System;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKListener : MonoBehaviour
    {
        private static AdSDKListener _instanceSdk;

		public Action<int> OnAppWall;
        public Action<string> OnInterstitalStateChange;
		public Action<string> OnVideoStateChange;
		public Action<bool> OnNetworkStateChange;
		
	    private NetworkReachability _networkState;

        public void Awake()
        {
            if (_instanceSdk == null)
            {
                _instanceSdk = this;
                name = "ADSDK";
                gameObject.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(gameObject);
                _networkState = Application.internetReachability;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void VIDEO(string state)
        {
			Debug.Log("AdSDK\nVideo: " + state);

			if (OnVideoStateChange == null)
				return;
			
			OnVideoStateChange(state);
		}

        public void INTERSTITIAL(string state)
        {
			Debug.Log("AdSDK\nInterstitial: " + state);

			if (OnInterstitalStateChange == null)
				return;
			
			OnInterstitalStateChange(state);
		}

        public void APPWALL(string coins)
        {
			Debug.Log("AdSDK\nAPPWALL: " + coins);

			// Without a handler the text is never parsed, so malformed input only throws when
			// someone listens.
			if (OnAppWall == null)
				return;
			
			try
			{
				// Example: "15" yields 15; non-numeric or out-of-range text throws, is logged, and
				// is rethrown.
				int c = int.Parse(coins);
			
				OnAppWall(c);
			}
			catch ( Exception e )
			{
				Debug.Log ("---Appwall Exception:" + e);
				throw;
			}
        }
    }
}
