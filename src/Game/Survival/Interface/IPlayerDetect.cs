/*
 * Receives the boolean outcome of a player detection.
 */
namespace Survival
{
    public interface IPlayerDetect
    {
        void PlayerDetect(bool result);
    }
}
