/*
 * Store platform selector: None, Android or iOS.
 */
namespace Acme.Market
{
    public enum MarketPlatform
    {
        None,
        Android,
        iOS
    }
}
