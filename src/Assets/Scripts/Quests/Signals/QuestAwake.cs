/*
 * A signal that carries a quest id when a quest awakes.
 */
using Zenject;

namespace Quests.Signals
{
    public class QuestAwake : Signal<string, QuestAwake>
    {
    }
}
