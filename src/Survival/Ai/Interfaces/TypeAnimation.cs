/*
 * Animation kinds. The single member is pinned to 1, so the default value 0 names no member.
 */
namespace Survival.Ai.Interfaces
{
    public enum TypeAnimation
    {
        SharkAttackDeep = 1
    }
}
