/*
 * Trigger volume that reports the player: while a collider tagged Player stays inside, it sets the
 * shared PlayerPos flag and updates Coords every physics step; on exit it clears the flag but
 * keeps the last seen Coords for SoldierAttack and SoldierMove to read.
 */
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class ZombieVision : MonoBehaviour
    {
        public PlayerPosition PlayerPos = new PlayerPosition();

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == "Player")
            {
                PlayerPos.IsPlayerFound = false;
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.tag == "Player")
            {
                PlayerPos.IsPlayerFound = true;
                PlayerPos.Coords = other.transform.position;
            }
        }

        public class PlayerPosition
        {
            public bool IsPlayerFound;
            public Vector3 Coords;
        }
    }
}
