/*
 * A pausable attacker, set up with its liveness, attack animation, enemy model and reaction value,
 * and switched on or off.
 */
using Survival.Ai.Enemy.Models;

namespace Survival.Ai.Components.Interfaces
{
    public interface IAttacker : IPause
    {
        void Initialize(IAlive alive, IAttackAnimation animation, EnemyModel model, float reaction);
        void SetEnable(bool enable);
    }
}
