/*
 * Names the four ad formats the controller hands out providers for.
 */
namespace Advertising.Enums
{
	public enum AdvertiseType
	{
		Banner,
		Interstitital,
		Video,
		Native
	}
}
