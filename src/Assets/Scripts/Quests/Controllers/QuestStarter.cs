/*
 * Routes quest actions to the quest manager and mirrors each one on the HUD quest button.
 */
using System;
using Survival.Windows.Panels;

namespace Quests
{
    public class QuestStarter
    {
        private readonly QuestsNewManager _quests;
        private readonly NewHudQuestManager _hud;

        public QuestStarter(QuestsNewManager quests, NewHudQuestManager hud)
        {
            _quests = quests;
            _hud = hud;
        }

        /// <summary>
        /// Done notifications come from the quest manager; Unlisten drops the listener again.
        /// </summary>
        public void Listen(Action<Quest> onDone) => _quests.ListenDone(onDone);

        public void Unlisten() => _quests.UnlistenDone();

        public void AddQuestToWindow(QuestEntry entry, QuestEntry main)
        {
            _quests.StartQuest(entry);
            // The button shows main when one is given and falls back to entry when main is null.
            _hud.ShowButton(true, main ?? entry);
            // Only a newly started quest gets the new mark; RefreshQuest skips it.
            _hud.ShowNewQuest();
        }

        public void RefreshQuest(QuestEntry entry, QuestEntry main)
        {
            _quests.RefreshQuest(entry);
            _hud.ShowButton(true, main ?? entry);
        }

        public void DoneQuest(QuestEntry entry)
        {
            // The HUD switches to its done state before the quest manager is told that the quest
            // is done.
            _hud.ShowDoneQuest();
            _quests.DoneQuest(entry);
        }
    }
}
