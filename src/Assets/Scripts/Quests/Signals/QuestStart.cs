/*
 * A signal that carries a quest id when a quest starts.
 */
using Zenject;

namespace Quests.Signals
{
    public class QuestStart : Signal<string, QuestStart>
    {
    }
}
