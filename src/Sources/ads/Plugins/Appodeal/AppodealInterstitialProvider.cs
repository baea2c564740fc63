/*
 * Interstitial variant: passes type 3 to the base and replaces the listener's interstitial
 * handlers with the base's show and state handlers.
 */
namespace Advertising.AppoD
{
	public class AppodealInterstitialProvider : AppodealFullscreenAdvertiseProvider
	{
		public AppodealInterstitialProvider(AppodealListener sdk, bool autopreload) : base(3, autopreload)
		{
			sdk.OnInterstitialShowResult = OnShowResult;
			sdk.OnInterstitialStateChange = OnStateChange;
		}
	}
}
