/*
 * Enumerates the enemy kinds. The implicit values run from 0 for Crab to 9 for Shark, so
 * reordering the members changes them.
 */
namespace Survival.Ai.Enemy.Models
{
    public enum TypeManager
    {
        Crab,
        Spider,
        ZombieTutorial,
        ZombieSwimmer,
        ZombieSwimmerOnRaft,
        ZombieCommando,
        ZombieCommandoOnRaft,
        ZombieSoldier,
        ZombieWalking,
        Shark
    }
}
