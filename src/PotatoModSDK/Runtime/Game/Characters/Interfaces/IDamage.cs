/*
 * Damage and death hooks, plus a timed HP restore that reports a bool through a callback.
 */
namespace DamageSystem.Interfaces
{
    public interface IDamage
    {
        void OnDamage();
        void OnDie();
        void RestoreHP(float timeForRestoreToFull, System.Action<bool> restore);
    }
}
