/*
 * An enemy action that adds a melee attack taking string parameters, a timer start for the next
 * attack, a uid setter, and animation playback by uid with an optional completion callback.
 */
using System;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;

namespace Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyAttack : IEnemyAct
    {
        void MeleeAttack(params string[] parameters);
        void StartTimerForNextAttack();
        void SetUid(string uid);
        void StartAnimation(string uid, Action endAnimation = null);
    }
}
