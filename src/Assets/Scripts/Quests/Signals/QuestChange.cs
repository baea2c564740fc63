/*
 * A signal that carries a quest id when a quest changes.
 */
using Zenject;

namespace Quests.Signals
{
    public class QuestChange : Signal<string, QuestChange>
    {
    }
}
