/*
 * Schedules enemy spawns with DOTween delayed calls. On initialization it creates the shark if
 * none exists and starts a raft attack cycle that repeats every 600 seconds. Each cycle, once the
 * tutorial is done and no big raft is already present, creates a raft carrying two commandos and
 * sets it moving. SharkRestart brings the shark back 60 seconds after it is called.
 */
using DG.Tweening;
using Quests;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Vehicles;
using UnityEngine;
using Zenject;

namespace Survival.Ai
{
    public class EnemySpawingManager : IInitializable
    {
        private const string SHARK = "Shark";
        private const string BIG_RAFT = "BigRaft";
        private const string COMMANDO_ON_RAFT = "ZombieCommandoOnRaft";
        private const float SHARK_RESTART_DELAY = 60f;
        private const float RAFT_ATTACK_DELAY = 600f;
        private const int COMMANDOS_ON_RAFT = 2;

        private readonly EnemyFabric _enemyFabric;
        private readonly VehiclesSpawingManager _vehicles;

        public EnemySpawingManager(EnemyFabric enemyFabric, VehiclesSpawingManager vehicles)
        {
            _enemyFabric = enemyFabric;
            _vehicles = vehicles;
        }

        public void Initialize()
        {
            CreateShark();
            DOVirtual.DelayedCall(RAFT_ATTACK_DELAY, RaftAttack);
        }

        public void SharkRestart()
        {
            DOVirtual.DelayedCall(SHARK_RESTART_DELAY, CreateShark);
        }

        private void CreateShark()
        {
            // The check stops a restart from adding a second shark while one already exists.
            if (!_enemyFabric.HasManager(SHARK))
                _enemyFabric.Create(new EnemyIndex(SHARK, 1), Vector3.zero, Vector3.zero);
        }

        private void RaftAttack()
        {
            // Rescheduled before the early return, so the cycle keeps running while the tutorial
            // is unfinished or a raft is already out.
            DOVirtual.DelayedCall(RAFT_ATTACK_DELAY, RaftAttack);
            if (!EventQuestStarter.TutorialDone || _vehicles.IsVehicleAlreadyInGame(BIG_RAFT))
                return;

            var raft = _vehicles.CreateRaft(BIG_RAFT);
            for (var i = 0; i < COMMANDOS_ON_RAFT; i++)
            {
                // Seat x is i - 0.5: i = 0 gives -0.5 and i = 1 gives 0.5, which places the two
                // commandos side by side. A create that returns null leaves its seat empty.
                var enemy = _enemyFabric.Create(new EnemyIndex(COMMANDO_ON_RAFT, 1), Vector3.zero, Vector3.zero);
                if (enemy != null)
                    raft.SetPassenger(enemy.GetObject, new Vector3(i - 0.5f, 0.5f, 0f));
            }
            raft.StartMove();
        }
    }
}
