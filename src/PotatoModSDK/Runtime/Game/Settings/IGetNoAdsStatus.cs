/*
 * Read-only no-ads flag shared by INoAdsMarket and INoAdsStatus.
 */
namespace Acme.Interfaces
{
    public interface IGetNoAdsStatus
    {
        bool HasNoAds { get; }
    }
}
