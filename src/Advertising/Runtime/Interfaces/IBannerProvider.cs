/*
 * Controls a banner: show at a position with an optional scene, hide, destroy, and report height.
 */
using Advertising.Enums;

namespace Advertising.Interfaces
{
	public interface IBannerProvider
	{
		void Show(BannerPosition position, int scene = 0);
		void Hide();
		void Destroy();

		int GetBannerHeight();
	}
}
