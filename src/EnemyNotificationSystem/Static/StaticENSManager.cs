/*
 * Counts live enemies from the create and destroy signals and shows a warning through the static
 * HUD panel. It implements IHud, but its Listen and Unlisten do nothing. Attach pushes the current
 * count at once, so a panel attached after enemies already exist still shows the right state.
 */
using System;
using System.Collections.Generic;
using Survival;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace EnemyNotificationSystem.Static
{
    public class StaticENSManager : IHud, IInitializable, IDisposable
    {
        private readonly UIStaticENSPanel _view;
        private readonly EnemyCreate _enemyCreate;
        private readonly EnemyDestroy _enemyDestroy;
        /// <summary>
        /// A set, so repeated create events for the same enemy count it once.
        /// </summary>
        private readonly HashSet<IEnemyManager> _enemies = new HashSet<IEnemyManager>();

        public StaticENSManager(UIStaticENSPanel view, EnemyCreate enemyCreate, EnemyDestroy enemyDestroy)
        {
            _view = view;
            _enemyCreate = enemyCreate;
            _enemyDestroy = enemyDestroy;
        }

        /// <summary>
        /// A fixed HUD id.
        /// </summary>
        public string Uid => "StaticENS";

        public void Initialize()
        {
            _enemyCreate.Listen(OnCreate);
            _enemyDestroy.Listen(OnDestroy);
        }

        public void Dispose()
        {
            _enemyCreate.Unlisten(OnCreate);
            _enemyDestroy.Unlisten(OnDestroy);
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // The current count is pushed right after attaching, since earlier updates may have
            // gone to a detached view.
            _view.Set(_enemies.Count);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        private void OnCreate(IEnemyManager enemy)
        {
            _enemies.Add(enemy);
            // Every change sends the new total to the view.
            _view.Set(_enemies.Count);
        }

        private void OnDestroy(IEnemyManager enemy)
        {
            // Removing an enemy that is not tracked leaves the count unchanged, but the view is
            // still updated.
            _enemies.Remove(enemy);
            _view.Set(_enemies.Count);
        }
    }
}
