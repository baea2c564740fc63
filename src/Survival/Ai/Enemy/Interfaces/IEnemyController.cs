/*
 * Merges move control, liveness, pause, damage and destruction into one enemy contract.
 */
using Survival.Ai.Components.Interfaces;

namespace Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyController : IMoveController, IAlive, IPause, IDamage, IDestroy
    {
    }
}
