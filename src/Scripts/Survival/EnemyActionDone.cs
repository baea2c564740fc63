/*
 * Zenject signal that passes a string and a TypeEndAction value to listeners.
 */
using DefaultNamespace.Survival.Ai.Enemy;
using Zenject;

namespace Survival.Signals
{
    public class EnemyActionDone : Signal<string, TypeEndAction, EnemyActionDone>
    {
    }
}
