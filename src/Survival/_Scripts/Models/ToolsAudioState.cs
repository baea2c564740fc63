/*
 * Lists four states; none is numbered, so they take 0 to 3 in order.
 */
namespace Survival.Models
{
    public enum ToolsAudioState
    {
        InAction,
        Action,
        DoneOutAction,
        Attack
    }
}
