/*
 * Consumes one IReward at a time through Utilize.
 */
namespace Acme.Rewards.Interfaces
{
    public interface IRewardUtilizator
    {
        void Utilize(IReward reward);
    }
}
