/*
 * Facade over the reward stopwatch and two reward services. Delay and IsDone come from
 * RewardStopwatch, and GetRewards asks IRewardMagic for the current rewards. Utilize hands the
 * chosen reward to IRewardUtilizator and then restarts the stopwatch.
 */
using Acme.Rewards.Interfaces;
using Zenject;

namespace Acme.Rewards.Controllers
{
    public class RewardController
    {
        private readonly RewardStopwatch _stopwatch;
        private readonly IRewardUtilizator _utilizator;
        private readonly IRewardMagic _magic;

        [Inject]
        public RewardController(RewardStopwatch stopwatch, IRewardUtilizator utilizator, IRewardMagic magic)
        {
            _stopwatch = stopwatch;
            _utilizator = utilizator;
            _magic = magic;
        }

        public long Delay => _stopwatch.Delay;

        public bool IsDone => _stopwatch.IsDone;

        public IReward[] GetRewards()
        {
            return _magic.Trick();
        }
        public void Utilize(IReward reward)
        {
            _utilizator.Utilize(reward);
            // Calling Reset with no argument schedules the next reward RewardDelay ahead, but only
            // when the time source is valid.
            _stopwatch.Reset();
        }
    }
}
