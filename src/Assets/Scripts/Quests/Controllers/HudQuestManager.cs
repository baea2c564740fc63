/*
 * Keeps the HUD quest panel in step with the quest manager's started quests. Initialize takes the
 * Started list and refreshes. Each QuestChange signal and each panel activation refreshes again.
 * Refresh tracks new entries that exist in the database, fires QuestDone for Finished ones and
 * drops Done ones. Listen and Unlisten toggle the view callbacks, and level unload detaches the
 * signal handlers.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using LoadLevelManager.Signals;
using Observer;
using Observer.Interfaces;
using Quests.Enums;
using Quests.Signals;
using Survival;
using Survival.Controllers;
using Survival.Views;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Quests
{
    public class HudQuestManager : IHud, IInitializable, IPanel
    {
        private readonly UIHudQuestPanel _view;
        private readonly QuestManager _questManager;
        private readonly QuestsDatabase _db;
        private readonly QuestChange _onChange;
        private readonly ObserverManager _observerManager;
        private readonly QuestDone _questDone;
        private readonly UnloadLevel _unLoadLevel;
        private readonly MovementController _movement;
        private readonly TutorialManager _tutorial;

        /// <summary>
        /// Set by Listen and cleared by Unlisten, so the view is unlistened only when it is
        /// actually listening.
        /// </summary>
        private bool _listen;
        private readonly IObserverLite<bool> _useActivity;
        private bool _hasChange;

        /// <summary>
        /// Holds the same QuestEntry objects as the started list, so state changes made on those
        /// objects show here without copying.
        /// </summary>
        private readonly Dictionary<string, QuestEntry> _questsEntries = new Dictionary<string, QuestEntry>();
        private List<QuestEntry> _startedQuests = new List<QuestEntry>();
        private readonly Dictionary<string, Quest> _quests = new Dictionary<string, Quest>();

        private readonly Dictionary<string, Quest> _hiddenQuests = new Dictionary<string, Quest>();

        public HudQuestManager(UIHudQuestPanel view, QuestManager questManager, QuestsDatabase db, QuestChange onChange,
            ObserverManager observerManager, QuestDone questDone, MovementController movement, TutorialManager tutorial,
            UnloadLevel unLoadLevel)
        {
            _view = view;
            _questManager = questManager;
            _db = db;
            _onChange = onChange;
            _observerManager = observerManager;
            _questDone = questDone;
            _unLoadLevel = unLoadLevel;
            _movement = movement;
            _tutorial = tutorial;

            _unLoadLevel.Listen(Dispose);
            _onChange.Listen(OnChange);
            _useActivity = _observerManager.GetObserver<bool>("UseActivity");
        }

        public string Uid => "HudQuestManager";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _listen = true;
            _view.Listen(OnQuest, OnActive);
        }

        private void OnActive()
        {
            Refresh();
            _hasChange = false;
        }

        public void Initialize()
        {
            // Keeps the list object Started returns now; Refresh reads it each time, so entries
            // added to that same list are picked up.
            _startedQuests = _questManager.Started;
            Refresh();
        }

        /// <summary>
        /// The panel counts as paused while its game object is inactive in the hierarchy.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        private void Dispose()
        {
            _onChange.Unlisten(OnChange);
            _unLoadLevel.Unlisten(Dispose);
        }

        public void Unlisten()
        {
            if (_listen)
            {
                _view.Unlisten();
                _listen = false;
            }
        }

        /// <summary>
        /// Example: started entries A (Finished), B (Done) and C (Awake), all in the database. All
        /// three get tracked, QuestDone fires for A, and B is removed. A fires again on every
        /// refresh while it stays Finished.
        /// </summary>
        public void Refresh()
        {
            try
            {
                for (var i = 0; i < _startedQuests.Count; i++)
                {
                    var qEntry = _startedQuests[i];
                    // Already tracked uids are skipped, and entries with no database quest are
                    // never tracked.
                    if (_questsEntries.ContainsKey(qEntry.Uid)) continue;
                    var quest = _db.Get(qEntry.Uid);
                    if (quest == null) continue;
                    _questsEntries[qEntry.Uid] = qEntry;
                    _quests[qEntry.Uid] = quest;
                }

                // Uids are collected first because changing a dictionary while enumerating it
                // throws.
                var doneQuests = new List<string>();
                var finishedQuests = new List<string>();
                foreach (var qPair in _questsEntries)
                {
                    var questEntry = qPair.Value;
                    switch (questEntry.State)
                    {
                        case QuestState.Finished: finishedQuests.Add(questEntry.Uid); break;
                        case QuestState.Done: doneQuests.Add(questEntry.Uid); break;
                    }
                }

                foreach (var uid in finishedQuests)
                {
                    _questDone.Fire(uid);
                }

                foreach (var uid in doneQuests)
                {
                    // A Done entry still in the started list is added back on the next refresh and
                    // removed again.
                    _questsEntries.Remove(uid);
                    _quests.Remove(uid);
                }
            }
            catch (NullReferenceException ex)
            {
                Debug.LogErrorFormat("[{0}] Refresh| {1}", GetType(), ex.Message);
            }
        }

        private void OnChange(string quest)
        {
            // A change that arrives with no view, or a view without a game object, is dropped
            // without a refresh.
            if (_view == null)
                return;
            if (_view.gameObject == null)
            {
                Debug.LogErrorFormat("[{0}] OnChange _view.gameObject = null", GetType());
                return;
            }

            Refresh();
        }

        private void OnQuest(string uid)
        {
            // Taps on a quest are ignored while the UseActivity observer is true.
            if (_useActivity.Value) return;
            _view.Shade(uid);
        }
    }
}
