/*
 * Hands out one provider per ad format: video, interstitial, banner and native.
 */
namespace Advertising.Interfaces
{
	public interface IAdvertiseController
	{
		IAdvertiseProvider Video();
		IAdvertiseProvider Interstitial();
		IBannerProvider Banner();
		INativeProvider Native();
	}
}
