/*
 * Rewarded-video variant: passes type 128 to the base and replaces the listener's video handlers
 * with the base's show and state handlers.
 */
using UnityEngine;

namespace Advertising.AppoD
{
	public class AppodealRewardedVideoProvider : AppodealFullscreenAdvertiseProvider
	{
		public AppodealRewardedVideoProvider(AppodealListener sdk, bool autopreload)
			: base(128, autopreload)
		{
			sdk.OnVideoShowResult = OnShowResult;
			sdk.OnVideoStateChange = OnStateChange;
		}
	}
}
