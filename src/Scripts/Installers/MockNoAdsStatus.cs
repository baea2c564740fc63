/*
 * Keeps a no-ads flag in memory only, starting as false. On, Off and Toggle change it and HasNoAds
 * reads it, through both the INoAdsStatus and IGetNoAdsStatus interfaces.
 */
using Acme.Interfaces;
using Zenject;

namespace Installers
{
    public class MockNoAdsStatus : INoAdsStatus, IGetNoAdsStatus
    {
        [Inject]
        public MockNoAdsStatus()
        {
        }
        
        public void On()
        {
            HasNoAds = true;
        }

        public void Off()
        {
            HasNoAds = false;
        }

        public void Toggle()
        {
            HasNoAds = !HasNoAds;
        }

        public bool HasNoAds { set; get; }
    }
}
