using System;
using Survival.Signals;

namespace Quests
{
    public class QuestStarter
    {
        private readonly QuestsDatabase _db;
        private readonly AddItemInsensibly _addItem;
        private readonly NewHudQuestManager _hud;
        private Action<Quest> _onDone;

        public QuestStarter(QuestsDatabase db, AddItemInsensibly addItem, NewHudQuestManager hud)
        {
            _db = db;
            _addItem = addItem;
            _hud = hud;
        }

        public void Listen(Action<Quest> onDone) => _onDone += onDone;

        public void Unlisten() => _onDone = null;

        public void AddQuestToWindow(QuestEntry entry, QuestEntry main)
        {
            _hud.ShowButton(true, main ?? entry);
            _hud.ShowNewQuest();
        }

        public void RefreshQuest(QuestEntry entry, QuestEntry main)
        {
            _hud.ShowButton(true, main ?? entry);
        }

        public void DoneQuest(QuestEntry entry)
        {
            _hud.ShowDoneQuest();
            var quest = _db.Get(entry.Uid);
            if (quest == null)
            {
                return;
            }
            if (quest.Rewards != null)
            {
                foreach (var reward in quest.Rewards)
                {
                    _addItem.Fire(reward.Thing.Uid, reward.Amount);
                }
            }
            _onDone?.Invoke(quest);
        }
    }
}
