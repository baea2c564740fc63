/*
 * A signal that carries a quest id and an int step value.
 */
using Zenject;

namespace Quests.Signals
{
    public class QuestStepStart : Signal<string, int, QuestStepStart>
    {
    }
}
