/*
 * Lifecycle controls for an enemy action: listen, stop, pause and resume.
 */
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyAct
    {
        void Listen();

        void Unlisten();

        void Stop();

        void Pause();

        void Resume();
    }
}
