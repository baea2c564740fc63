/*
 * No-ads purchase: Buy plus the read-only HasNoAds status.
 */
namespace Acme.Interfaces
{
    public interface INoAdsMarket : IGetNoAdsStatus
    {
        void Buy();        
    }
}
