/*
 * Starts event-driven quests when a statistic changes. The constructor subscribes to statistic
 * changes and level unload, then loads the saved list of started quest ids and the deferred queue.
 * Each statistic change, other than "player.gameTime" and only after the quest manager has loaded,
 * refreshes the tutorial and island flags. It then matches every event quest's EventStart against
 * the statistic name and value. Each match is recorded and saved, and it is awakened unless
 * already complete. The saved id list both stops repeat matches and feeds the static flags; unload
 * removes both listeners.
 */
using System;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using ModestTree;
using Quests.Signals;
using Statistics.Signals;
using Survival.Signals;

namespace Quests
{
    public class EventQuestStarter
    {
        /// <summary>
        /// Static, so every instance and caller shares it; CheckTutorialEnd recomputes it from the
        /// started list.
        /// </summary>
        public static bool TutorialDone { get; private set; }
        /// <summary>
        /// Set by CheckQuest12End to whether "Quest12" is in the started list; BEGIN_ISLAND_QUEST
        /// does the same for "Quest22".
        /// </summary>
        public static bool RETURN_FROM_ISLAND;
        public static bool BEGIN_ISLAND_QUEST;
        private const string END_TUTORIAL = "Quest12";

        /// <summary>
        /// Storage keys: the first holds the started quest ids, the second the deferred queue, each
        /// wrapped in QuestsForSave.
        /// </summary>
        private const string SAVE_EVENTS = "save.started.event.quests";
        private const string SAVE_EVENTS2 = "save.deffered.event.quests";

        private readonly StatisticsHappened _statisticsChange;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        private readonly QuestsDatabase _questsDb;
        private readonly QuestSignals _questSignals;
        private readonly IDataService _dataService;
        private readonly QuestManager _questManager;
        private readonly TutorialDone _tutorialDone;
    
        /// <summary>
        /// Fetched lazily on the first handled statistic; if the database returns null it stays
        /// null and the fetch is retried on the next event.
        /// </summary>
        private System.Collections.Generic.List<Quest> _eventQuest;
        /// <summary>
        /// Every quest id that ever matched an event, with no duplicates; after LoadLastQuests it
        /// is never null.
        /// </summary>
        private System.Collections.Generic.List<string> _lastStartedQuests;
        private System.Collections.Generic.Queue<string> _defferedQuests;

        public EventQuestStarter(StatisticsHappened statisticsChange, LoadLevelManager.Signals.UnloadLevel unloadLevel, QuestsDatabase questsDb, QuestSignals questSignals, IDataService dataService, QuestManager questManager, TutorialDone tutorialDone)
        {
            _statisticsChange = statisticsChange;
            _unloadLevel = unloadLevel;
            _questsDb = questsDb;
            _questSignals = questSignals;
            _dataService = dataService;
            _questManager = questManager;
            _tutorialDone = tutorialDone;


            // These handlers stay attached until the level unloads and Unlisten removes them.
            _statisticsChange.Listen(OnStatisticsChange);
            _unloadLevel.Listen(Unlisten);


            // Must run before any event is handled, because IsAlreadyStart and CheckTutorialEnd
            // read this list.
            LoadLastQuests();
            LoadDefferedQuests();
        }

        private void OnStatisticsChange(string name, int value)
        {
            // Events that arrive before the quest manager has loaded are dropped, not queued.
            if(!_questManager.IsLoaded)
                return;
            
            // Game time changes are skipped entirely: they neither refresh the flags nor start
            // quests.
            if (name.Equals("player.gameTime"))
                return;

            // Flags are refreshed before this event's quests are recorded, so a quest started now
            // shows in them only from the next event.
            CheckTutorialEnd();
            CheckQuest12End();
            
            if (_eventQuest == null) _eventQuest = _questsDb.GetEventQuests();
            if (_eventQuest == null) return;

            var neededQuests = GetNeededQuests(name, value);
            if (neededQuests.Count == 0) return;
            foreach (var quest in neededQuests)
            {
                StartQuest(quest.Uid);
            }
        }

        private void CheckQuest12End()
        {
            RETURN_FROM_ISLAND = IsAlreadyStart(END_TUTORIAL);
            BEGIN_ISLAND_QUEST = IsAlreadyStart("Quest22");
        }

        private void StartQuest(string name)
        {
            // The id is recorded and saved even when the quest is already complete, so it is never
            // matched again; only incomplete quests get the Awake signal.
            SaveLastQuests(name);
            if(_questManager.IsComplete(name))
                return;
            _questSignals.Awake.Fire(name);
        }

        /// <summary>
        /// EventStart is a statistic name with an optional trailing ".N" threshold. For example,
        /// "a.b.5" gives name "a.b" and threshold 5, while "a.b" gives the whole string and
        /// threshold 1. The statistic "a.b" at value 3 skips the first quest, and at 5 selects it
        /// unless it was already started.
        /// </summary>
        private System.Collections.Generic.List<Quest> GetNeededQuests(string name, int value)
        {
            var neededQuests = new System.Collections.Generic.List<Quest>();
            for (int i = 0; i < _eventQuest.Count; i++)
            {
                var eventStartName = _eventQuest[i].EventStart.Split('.');
                int eventStartValue;
                string tempEventStartName;
                if (!int.TryParse(eventStartName[eventStartName.Length - 1], out eventStartValue))
                {
                    eventStartValue = 1;
                    tempEventStartName = _eventQuest[i].EventStart;
                }
                else
                { 
                    tempEventStartName = _eventQuest[i].EventStart.Remove(_eventQuest[i].EventStart.LastIndexOf('.'));
                }                
                
                // A quest is matched only on an exact name, a value at or above the threshold, and
                // an id not yet recorded.
                if (name != tempEventStartName || value < eventStartValue || IsAlreadyStart(_eventQuest[i].Uid))
                    continue;
                neededQuests.Add(_eventQuest[i]);
            }
            return neededQuests;
        }

        private void CheckTutorialEnd()
        {
            TutorialDone = _lastStartedQuests.ContainsItem(END_TUTORIAL);
            // The signal fires again on every check while the flag is true, including at load and
            // on each later handled statistic.
            if (TutorialDone) _tutorialDone.Fire();
        }

        private bool IsAlreadyStart(string eventName) =>
            _lastStartedQuests.FindIndex(x => x.Equals(eventName)) != -1;

        private void SaveLastQuests(string name)
        {
            // The whole list is rewritten and saved on each call, whether or not the id was new.
            if(!_lastStartedQuests.Contains(name)) _lastStartedQuests.Add(name);
            var data = new QuestsForSave(_lastStartedQuests);
            _dataService.SetObject(SAVE_EVENTS, data);
            _dataService.Save();
        }
        
        private void LoadLastQuests()
        {
            if (_dataService.Has(SAVE_EVENTS))
            {
                var data = _dataService.GetObject<QuestsForSave>(SAVE_EVENTS);
                _lastStartedQuests = data.Quests;
            }

            // Covers both a missing key and a stored object whose list is null.
            if (_lastStartedQuests == null) _lastStartedQuests = new System.Collections.Generic.List<string>();
            
            CheckTutorialEnd();
        }

        /// <summary>
        /// Only the storage and the started list are reset; TutorialDone and the island flags keep
        /// their values until the next handled statistic recomputes them.
        /// </summary>
        public void Clear()
        {
            _dataService.Delete(SAVE_EVENTS);
            _dataService.Delete(SAVE_EVENTS2);
            _lastStartedQuests = new System.Collections.Generic.List<string>();
        }
        
        private void SaveDefferedQuests()
        {
            var data = new QuestsForSave(_defferedQuests.ToList());
            _dataService.SetObject(SAVE_EVENTS2, data);
            _dataService.Save();
        }
        
        private void LoadDefferedQuests()
        {
            if (_dataService.Has(SAVE_EVENTS2))
            {
                var data = _dataService.GetObject<QuestsForSave>(SAVE_EVENTS2);
                _defferedQuests = new System.Collections.Generic.Queue<string>(data.Quests);
            }

            if (_defferedQuests == null) _defferedQuests = new System.Collections.Generic.Queue<string>();
            
            _questManager.CheckCompleteQuestReturnToRaft();
        }


        /// <summary>
        /// Also removes itself from the unload signal, so a later unload does not run it again.
        /// </summary>
        private void Unlisten()
        {
            _unloadLevel.Unlisten(Unlisten);
            _statisticsChange.Unlisten(OnStatisticsChange);
        }
        
        /// <summary>
        /// Serializable wrapper that lets a string list be stored as one object; both storage keys
        /// use it.
        /// </summary>
        [Serializable]
        class QuestsForSave
        {
            public System.Collections.Generic.List<string> Quests;

            public QuestsForSave(System.Collections.Generic.List<string> quests)
            {
                Quests = quests;
            }
        }
    }
}
