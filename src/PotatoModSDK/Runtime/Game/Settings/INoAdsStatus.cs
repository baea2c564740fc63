/*
 * Redeclares HasNoAds with new to add a setter over the read-only base.
 */
namespace Acme.Interfaces
{
    public interface INoAdsStatus : IGetNoAdsStatus
    {
        new bool HasNoAds { get; set; }
    }
}
