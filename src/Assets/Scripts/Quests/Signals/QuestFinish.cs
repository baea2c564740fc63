/*
 * A signal that carries a quest id when a quest finishes.
 */
using Zenject;

namespace Quests.Signals
{
    public class QuestFinish : Signal<string, QuestFinish>
    {
    }
}
