/*
 * Tutorial overlay: StartTutorial shows it and fires the start-quest signal with the injected id,
 * and it hides once both the Look and Move steps are reported. Listen subscribes at most once;
 * closing unsubscribes and clears the flag, so a later Listen subscribes again.
 */
using Quests;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Tutorial
{
    public class UITutorialView : MonoBehaviour
    {
        public static bool IsStart => !EventQuestStarter.TutorialDone;

        [Inject] private string _startQuest;
        [Inject] private TutorialQuestStart _questStart;
        [Inject] private TutorialStepDone _stepDone;

        private bool _listening;
        private bool _looked;
        private bool _moved;

        // The HUD's controls listen each time the HUD opens.
        public void Listen()
        {
            if (_listening)
                return;
            _listening = true;
            _stepDone.Listen(OnStepDone);
        }

        public void StartTutorial()
        {
            gameObject.SetActive(true);
            _questStart.Fire(_startQuest);
        }

        private void OnStepDone(string step)
        {
            // The flags only ever turn on, so the two steps may arrive in any order or repeat.
            _looked |= step == "Look";
            _moved |= step == "Move";
            if (!_looked || !_moved)
                return;
            _stepDone.Unlisten(OnStepDone);
            _listening = false;
            gameObject.SetActive(false);
        }
    }
}
