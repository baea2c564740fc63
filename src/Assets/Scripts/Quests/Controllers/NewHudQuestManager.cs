/*
 * Drives the newer HUD quest button: showing and hiding it, its progress counter and icon, and
 * opening the quest window. It registers a "UseActivity" observable that starts true; this, like
 * an active shark attack, blocks OnQuest. ShowButton sets the current quest, and if that quest's
 * first type is Last, a tap raises the "QuestSoon" alert instead of opening anything. The _new
 * flag, set by ShowNew and cleared by Listen and SetCounter, makes the window open with
 * ShowNewQuest as its callback.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Observer;
using Observer.Models;
using Quests.Signals;
using Quests.UI;
using Survival;
using Survival.Windows;
using UnityEngine;

namespace Quests
{
    public class NewHudQuestManager : IHud, IPanel
    {
        private readonly UINewHudQuestPanel _view;
        private readonly Transitions _transitions;
        private readonly QuestsDatabase _quests;
        private readonly QuestSignals _questSignals;
        private readonly SharkAttacked _sharkAttacked;

        /// <summary>
        /// Passed by ref to the observer manager, which may swap the instance; _isUseActivity
        /// always reads the current field.
        /// </summary>
        private Observable<bool> _observableIsUseActivity = new Observable<bool>("UseActivity", true);

        private bool _isUseActivity => _observableIsUseActivity.Value;
        private QuestEntry _currentQuest;
        private bool _isSharkAttacked;
        private bool _new;

        public NewHudQuestManager(UINewHudQuestPanel view, Transitions transitions, QuestsDatabase quests,
            ObserverManager observerManager, SharkAttacked sharkAttacked, QuestSignals questSignals)
        {
            _view = view;
            _transitions = transitions;
            _quests = quests;
            _questSignals = questSignals;
            _sharkAttacked = sharkAttacked;
            observerManager.RegisterObservable(ref _observableIsUseActivity);
        }

        public string Uid => "NewHudQuestManager";

        public void Attach(Transform parent) => _view.Attach(parent);
        public void Detach() => _view.Detach();

        public void Listen()
        {
            _new = false;
            // Taps pass tutorDone false, so the quest window opens unless a block or a Last-type
            // quest applies.
            _view.Listen(() => OnQuest(false));
            _sharkAttacked.Listen(OnSharkAttacked);
        }

        public void Unlisten()
        {
            _view.Unlisten();
            _sharkAttacked.Unlisten(OnSharkAttacked);
        }

        public void SetVisible(bool on) => _view.Show(on);

        public void ShowNewQuest()
        {
            SetVisible(true);
            _view.NewQuest();
        }

        public void ShowDoneQuest() => _view.DoneQuest();

        public void ShowNew(bool tutorDone)
        {
            _new = true;
            OnQuest(tutorDone);
        }

        /// <summary>
        /// Order matters: the shark and activity blocks stop everything, then a Last-type quest
        /// stops the window, and only with tutorDone false does the window open. ShowNew(true)
        /// opens nothing and leaves _new set.
        /// </summary>
        private void OnQuest(bool tutorDone)
        {
            if (_isSharkAttacked) return;
            if (_isUseActivity) return;

            // No-op by default; when _new is set, ShowNewQuest goes with the window request
            // instead.
            var callBack = new System.Action(() => { });
            if (_new) callBack = ShowNewQuest;

            // Only the first quest type is checked.
            if (_currentQuest != null && _currentQuest.QuestTypes.Count > 0 &&
                _currentQuest.QuestTypes[0].Type == Quest.Type.Last)
            {
                // The alert appears only for taps, not for ShowNew calls.
                if (!_new) _transitions.AlertPopup.Fire("QuestSoon");
                return;
            }

            if (!tutorDone)
            {
                _transitions.Quests.Fire(new QuestsManager.OpenQuestPanelValue(callBack));
            }
        }

        private void OnSharkAttacked(bool isAttack) => _isSharkAttacked = isAttack;

        /// <summary>
        /// A quiet quest with cond true hides the button and returns before _currentQuest changes,
        /// so the previous quest stays current.
        /// </summary>
        public void ShowButton(bool cond, QuestEntry questEntry)
        {
            if (cond && questEntry != null)
            {
                var currQuest = _quests.Get(questEntry.Uid);
                if (currQuest != null && currQuest.Quiet)
                {
                    _view.Show(false);
                    return;
                }
            }

            _currentQuest = questEntry;
            _view.Show(cond);
            // A null entry only shows or hides the button, leaving the counter and icon as they
            // were.
            if (questEntry != null)
                SetCounter(questEntry);
        }

        /// <summary>
        /// Sums the Value of each visible definition condition and the Count of the entry condition
        /// at the same index. This relies on the entry's conditions being in definition order, as
        /// QuestEntry(Quest) builds them. For example, visible values 3 and 2 with counts 1 and 2
        /// show 3 of 5; the int casts drop fractions, so 2.7 becomes 2.
        /// </summary>
        private void SetCounter(QuestEntry questEntry)
        {
            var quest = _quests.Get(questEntry.Uid);
            int needValue = 0;
            for (int j = 0; j < quest.Conditions.Count; j++)
            {
                if (quest.Conditions[j].Visible)
                {
                    needValue += (int) quest.Conditions[j].Value;
                }
            }

            int value = 0;
            for (int j = 0; j < quest.Conditions.Count; j++)
            {
                if (quest.Conditions[j].Visible)
                {
                    value += (int) questEntry.Conditions[j].Count;
                }
            }

            _view.SetCounter(value, needValue);
            ChangeQuestIcon(GetQuestIcon(quest));
            _new = false;
        }

        private void ChangeQuestIcon(string icon)
        {
            _view.SetQuestIcon(icon);
        }

        /// <summary>
        /// Uses the KeyIcon of the first visible condition, or "quest" when none is visible.
        /// </summary>
        public string GetQuestIcon(Quest quest)
        {
            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                if (quest.Conditions[i].Visible)
                {
                    return quest.Conditions[i].KeyIcon;
                }
            }

            return "quest";
        }

        /// <summary>
        /// Window-opening signals for the quest window and the alert popup, taken from the window
        /// controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<QuestsManager, QuestsManager.OpenQuestPanelValue> Quests;
            public readonly OpenSignal<AlertPopupManager, string> AlertPopup;

            public Transitions(WindowsController window)
            {
                Quests = window.Window<QuestsManager, QuestsManager.OpenQuestPanelValue>();
                AlertPopup = window.Window<AlertPopupManager, string>();
            }
        }
    }
}
