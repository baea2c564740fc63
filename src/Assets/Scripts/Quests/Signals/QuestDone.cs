/*
 * A signal that carries a quest id when a quest is done.
 */
using Zenject;

namespace Quests.Signals
{
    public class QuestDone : Signal<string, QuestDone>
    {
    }
}
