/*
 * Pairs a store product id with the MarketPlatform it belongs to; MarketUid picks the pair
 * matching the build platform.
 */
using UnityEngine;

namespace Acme.Market
{
    [System.Serializable]
    public class PlatformUid
    {
        [SerializeField] private string _uid;
        [SerializeField] private MarketPlatform _platform;

        public PlatformUid(string uid, MarketPlatform platform)
        {
            _uid = uid;
            _platform = platform;
        }

        public string Uid => _uid;
        public MarketPlatform Platform => _platform;
    }
}
