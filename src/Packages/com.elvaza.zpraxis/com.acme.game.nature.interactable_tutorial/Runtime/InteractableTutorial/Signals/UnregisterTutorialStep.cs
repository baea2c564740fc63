/*
 * Signal with no arguments that drops the active tutorial steps.
 */
using Zenject;

namespace InteractableTutorial.Signals
{
    public class UnregisterTutorialStep : Signal<UnregisterTutorialStep> {}
}
