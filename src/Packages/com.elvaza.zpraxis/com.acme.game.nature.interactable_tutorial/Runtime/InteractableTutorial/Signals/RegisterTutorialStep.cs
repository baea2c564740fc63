/*
 * Signal carrying a tutorial name and its list of step groups.
 */
using Zenject;
using System.Collections.Generic;
using Quests;

namespace InteractableTutorial.Signals
{
    public class RegisterTutorialStep : Signal<string, List<SelectSteps>, RegisterTutorialStep> {}
}
