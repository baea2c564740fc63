/*
 * Reward kinds, all of them coin tiers from Coins to CoinsLarge6.
 */
namespace Acme.Rewards.Enums
{
	public enum RewardType
	{
		Coins,
		CoinsMedium,
		CoinsLarge,
		CoinsLarge1,
		CoinsLarge2,
		CoinsLarge3,
		CoinsLarge4,
		CoinsLarge5,
		CoinsLarge6
	}
}
