/*
 * Something that can be damaged and destroyed, initialized with hit and death animations and its
 * starting health.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IMortal : IDamage, IDestroy
    {
        void Initialize(IMortalAnimation animator, float health);
    }
}
