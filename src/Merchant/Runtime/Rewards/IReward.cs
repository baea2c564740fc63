/*
 * An empty interface for rewards.
 */
namespace Acme.Rewards.Interfaces
{
    public interface IReward
    {
    }
}
