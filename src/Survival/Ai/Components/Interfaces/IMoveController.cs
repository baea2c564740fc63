/*
 * A write-only movement flag plus a method that checks movement activity.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IMoveController
    {
        bool InMove { set; }
        void CheckMoveActity();
    }
}
