/*
 * Drives the Appodeal banner: Show maps the top-center and bottom-center positions to Appodeal's
 * top or bottom banner, while Hide and Destroy both call Appodeal's banner hide.
 */
using Advertising.Enums;
using Advertising.Interfaces;
using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealBannerProvider : IBannerProvider
    {
        public void Show(BannerPosition position, int scene = 0)
        {
            // Any other position matches no case and shows nothing.
            switch (position)
            {
                case BannerPosition.HorizontalTopCenter:
                    Appodeal.show(Appodeal.BANNER_TOP);
                    break;
                case BannerPosition.HorizontalBottomCenter:
                    Appodeal.show(Appodeal.BANNER_BOTTOM);
                    break;
            }
        }

        public void Hide()
        {
            Appodeal.hide(Appodeal.BANNER);
        }

        public void Destroy()
        {
            Appodeal.hide(Appodeal.BANNER);
        }

        public int GetBannerHeight()
        {
            return 0;
        }
    }
}
