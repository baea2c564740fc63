/*
 * Lists the four screen placements a banner provider's Show accepts.
 */
namespace Advertising.Enums
{
    public enum BannerPosition
    {
        HorizontalTopCenter,
        HorizontalBottomCenter,
        VerticalLeftCenter,
        VerticalRightCenter
    }
}
