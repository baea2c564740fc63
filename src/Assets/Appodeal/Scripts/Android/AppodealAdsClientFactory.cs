/*
 * Supplies the Appodeal client implementation, returning a new Android client instance on each
 * call.
 */
namespace AppodealAds.Unity
{
    using AppodealAds.Unity.Android;
    using AppodealAds.Unity.Common;

    internal class AppodealAdsClientFactory
    {
        internal static IAppodealAdsClient GetAppodealAdsClient()
        {
            return new AndroidAppodealClient();
        }
    }
}
