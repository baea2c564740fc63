/*
 * A write-only pause flag shared by movers, attackers, locators and bullets.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IPause
    {
        bool Pause { set; }
    }
}
