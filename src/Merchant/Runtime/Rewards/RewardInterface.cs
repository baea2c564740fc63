/*
 * Produces an array of rewards through a single Trick call.
 */
namespace Acme.Rewards.Interfaces
{
    public interface IRewardMagic
    {
        IReward[] Trick();        
    }
}
