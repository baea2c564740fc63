/*
 * Enemy movement on top of IEnemyAct: idle, timed move to a point, and animations by index or uid
 * with an optional end callback. It also has approach helpers and a uid setter.
 */
using System;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyMove : IEnemyAct
    {
        void Idle(params string[] parameters);

        void Move(Vector3 point, float time);

        void StartAnimation(int index, Action endAnimation = null);
        void StartAnimation(string uid, Action endAnimation = null);

        /// <summary>
        /// Returns the GameObject being approached; the endMove callback is optional.
        /// </summary>
        GameObject MoveToNearObject(float acceleration, Action endMove = null);
        void MoveTo(float acceleration, Action startAttack = null);

        void SetUid(string uid);
    }
}
