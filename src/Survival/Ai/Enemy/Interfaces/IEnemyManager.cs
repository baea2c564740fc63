/*
 * A per-enemy lifecycle: initialized with its game object and model, then started, damaged,
 * paused, resumed and destroyed. It exposes its uid, truncated uid, model and object.
 */
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyManager
    {
        string GetUid { get; }
        string GetTruncateUid { get; }
        EnemyModel GetModel { get; }
        GameObject GetObject { get; }
        void Initialiaze(GameObject obj, EnemyModel model);
        void StartEnemy();
        void DoDamage(float damage);
        void Pause();
        void Resume();
        void Destroy();
    }
}
