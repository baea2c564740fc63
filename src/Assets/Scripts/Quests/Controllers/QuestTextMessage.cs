/*
 * Shows a text message when a quest starts and hides it when a quest is done.
 */
using System;
using Quests.Signals;
using Survival.Signals;
using Zenject;

namespace Quests
{
    public class QuestTextMessage : IInitializable, IDisposable
    {
        private readonly QuestSignals _questSignals;
        private readonly TextMessageSignals _messages;

        public QuestTextMessage(QuestSignals questSignals, TextMessageSignals messages)
        {
            _questSignals = questSignals;
            _messages = messages;
        }

        /// <summary>
        /// Initialize and Dispose must pair up, and both pass the same method groups so that
        /// unsubscribing matches the earlier subscription.
        /// </summary>
        public void Initialize()
        {
            _questSignals.Start.Listen(OnStart);
            _questSignals.Done.Listen(OnDone);
        }

        public void Dispose()
        {
            _questSignals.Start.Unlisten(OnStart);
            _questSignals.Done.Unlisten(OnDone);
        }

        private void OnStart(string quest)
        {
            // The message key is built from the quest id, so quest "Q7" shows "Quest.Name.Q7",
            // with no second argument.
            _messages.Show.Fire("Quest.Name." + quest, null);
        }

        private void OnDone(string quest)
        {
            // Every quest's done signal hides the current message, whichever quest it names.
            _messages.Hide.Fire();
        }
    }
}
