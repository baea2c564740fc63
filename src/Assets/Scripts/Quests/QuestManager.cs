/*
 * Tracks the player's active quests. A quest is woken by a signal, and its conditions are measured
 * against statistics, inventory counts, opened map regions or built recipes. Completed quests are
 * finished after a short staggered timer, then marked done and saved. Progress is checked every
 * 2.5 s from Tick, on statistic events and on inventory changes, and every check runs through
 * OnProgress, which schedules Finish through GameTimer and OnEndGameTimer. The _quests list is the
 * shared state: Awake adds entries, Done and ForceDone remove them, and Save writes it under one
 * data-service key that Load reads back, firing Awake again for quests still in the Awake state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Acme.Utils;
using Garmerix;
using Containers.Controllers;
using DG.Tweening;
using Installers;
using InteractableTutorial.Signals;
using InteractionObjects;
using JetBrains.Annotations;
using LoadLevelManager.Signals;
using Observer;
using Observer.Models;
using Quests.Enums;
using Quests.Signals;
using Save;
using Dialogs.Signals;
using Construct.Controllers;
using Survival.GlobalMap;
using Survival.Signals;
using Survival.Windows;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Things.Models;
using Acme.Cloud.DataService.Interfaces;
using Assets.Scripts.Quests;
using Survival01;
using UnityEngine;
using Zenject;

namespace Quests
{
	public class QuestManager : ITickable
	{
		/// <summary>
		/// Set by Awake when a quest's first type is Superbox, and cleared by Finish only once no
		/// unfinished Superbox quest is left.
		/// </summary>
		public static Quest IsNowSuperboxQuestActive;
		private List<QuestEntry>                    _quests = new List<QuestEntry>();
		/// <summary>
		/// Time.time is read when the field is initialized, so the first periodic check comes one
		/// UpdatePeriod after construction, and only after Load has set _isLoaded.
		/// </summary>
		private float                               _nextTimeUpdate = Time.time + UpdatePeriod;
		/// <summary>
		/// The constructor replaces this instance with the observer held by ObserverManager, so the
		/// uid set in Awake reaches that shared observer.
		/// </summary>
		private Observable<string>                  _observableQuestStartUid = new Observable<string>(nameof(ObservableId.QuestStartUid), true);
		/// <summary>
		/// Holds "uid.index" keys whose QuestStepStart signal has already fired, so SendQuestStep
		/// fires each step at most once while this manager lives; the list is not saved.
		/// </summary>
		private List<string>                        _completedConditions = new List<string>();

		private const           string           QuestProgressEntry = "Quests.Progress";
		private                 string           _questDoneTxt;
		private const           float            UpdatePeriod = 2.5f;
		private                 Quest            _currentQuest;
		private                 bool             _isLoaded;
		private readonly        QuestsDatabase   _db;
		private readonly        StatisticsManager _statistic;
		private readonly        StatisticEvent   _onProgress;
        private readonly        StatisticsAdd   _statisticsAdd;
        private readonly        QuestSignals     _signals;
        private readonly        IDataService     _dataService;
        private readonly        AnalyticsManager _analitics;
		private readonly        AnalyticsRaft    _analyticsRaft;
		private readonly        AddExpirience    _addExpirience;
		private readonly        LocalizationManager _localization;
		private readonly        LocalizationSignal.OnLanguageChanged _onLanguageChanged;
		private readonly        ScreenMessage   _screenMessage;
		private readonly        RegisterTutorialStep _registerInteractable;
		private readonly        UnregisterTutorialStep _unregisterInteractable;
		private readonly        Items _itemsDb;
		private readonly        StackContainer _stackContainer;
		private readonly        UnloadLevel _unLoadLevel;
		private readonly        DialogSignals _dialogSignals;
		private readonly        GameTimer _gameTimer;
		private readonly        EndGameTimer _endGameTimer;
		private readonly        WindowsController _windows;
		private readonly        AddItemInsensibly _addItem;
		private readonly        StatisticsHappened _statisticsHappened;
		private readonly        Transitions _transitions;
		private readonly        InteractionObjectsInstaller.InteractionEnable _interactionEnable;
		private readonly        AvailablePlacesManager _mapManager;
		private readonly        Builder _builder;
		private readonly        QuestStarter _questStarter;
		/// <summary>
		/// Maps GameTimer ids to the uids queued for finishing by the latest OnProgress pass; each
		/// pass replaces the whole map.
		/// </summary>
		private Dictionary<int, string> _questDoneTimers;
		/// <summary>
		/// True only while OnProgress fills the timer map, so OnEndGameTimer ignores timer ends
		/// raised during that window.
		/// </summary>
		private bool _isQuestDoneFilledNow;

        public QuestManager(
            QuestsDatabase db,
            StatisticsManager statistic,
            StatisticEvent onProgress,
            StatisticsAdd statisticAdd,
            QuestSignals signals,
            IDataService                     dataService,
			AnalyticsManager                analitics,
			AnalyticsRaft                   analyticsRaft,
			AddExpirience                   addExpirience,
			ScreenMessage screenMessage,
			LocalizationManager localization,
			LocalizationSignal.OnLanguageChanged onLanguageChanged,
			ObserverManager observerManager,
			RegisterTutorialStep registerInteractable,
			UnregisterTutorialStep unregisterInteractable,
			Items itemsDB,
			StackContainer stackContainer,
			UnloadLevel unLoadLevel,
			AvailablePlacesManager mapManager,
			Builder builder,
			InteractionObjectsInstaller.InteractionEnable interactionEnable,
			QuestStarter questStarter,
			DialogSignals dialogSignals,
			GameTimer gameTimer,
			EndGameTimer endGameTimer,
			WindowsController windows,
			AddItemInsensibly addItem,
			StatisticsHappened statisticsHappened,
			Transitions transitions
		)
		{
			_db = db;
			_signals = signals;
            _dataService = dataService;
            _analitics = analitics;
			_analyticsRaft = analyticsRaft;
			_addExpirience = addExpirience;
			_screenMessage = screenMessage;
			_localization = localization;
			_onLanguageChanged = onLanguageChanged;
			_registerInteractable = registerInteractable;
			_unregisterInteractable = unregisterInteractable;
			_itemsDb = itemsDB;
			_stackContainer = stackContainer;
			_unLoadLevel = unLoadLevel;
			_dialogSignals = dialogSignals;
			_gameTimer = gameTimer;
			_endGameTimer = endGameTimer;
			_windows = windows;
			_addItem = addItem;
			_statisticsHappened = statisticsHappened;
			_transitions = transitions;
			_interactionEnable = interactionEnable;
			_mapManager = mapManager;
			_statistic = statistic;
			_onProgress = onProgress;
			_statisticsAdd = statisticAdd;
			_builder = builder;
			_questStarter = questStarter;

			// Inventory changes and statistic events both lead to a full rescan of all tracked
			// quests.
			_stackContainer.Listen(Refresh);
			_onProgress.Listen(OnProgress);

			_signals.Awake.Listen(Awake);
			_signals.Start.Listen(Start);
			_signals.Finish.Listen(Finish);
			_signals.Done.Listen(Done);
			_questStarter.Listen(OnDone);
			_endGameTimer.Listen(OnEndGameTimer);
            _statisticsHappened.Listen(OnStatisticsChange);

			_observableQuestStartUid = (Observable<string>) observerManager.GetObserver<string>(nameof(ObservableId.QuestStartUid));

			_onLanguageChanged.Listen(SetQuestTxt);
			_unLoadLevel.Listen(Dispose);

			// Loads the caption for the quest-done message once; the same method runs again on
			// every language change.
			SetQuestTxt();
		}

		public static bool IsInteractibleDisabled { get; private set; }
        public static string TutorialStation { get; private set; }
		/// <summary>
		/// Returns the live list rather than a copy, so callers that change it change the manager's
		/// state.
		/// </summary>
		public List<QuestEntry> Started { get { return _quests; } }

		public bool IsLoaded { get { return _isLoaded; } }

		public bool GetQuiet(string nameQuest)
		{
			var quest = _db.Get(nameQuest);
			return quest != null && quest.Quiet;
		}

		public bool IsEventQuest(string nameQuest)
		{
			// A quest counts as an event quest when its database record has a non-empty
			// EventStart.
			var eventQuest = _db.GetEventQuests().Find(q => q.Uid == nameQuest);
			return eventQuest != null;
		}

		private void Refresh()
		{
			OnProgress(String.Empty, null);
		}

		private void SetQuestTxt()
		{
			_questDoneTxt = _localization.Get("QuestDone", "Name");
		}

		#region Events

		/// <summary>
		/// Both arguments are ignored, so every trigger rescans every quest that is not Finished. A
		/// completed quest stops listening to its condition statistics and is queued. Because it
		/// stays unfinished until Finish runs, it is queued again on each later pass.
		/// </summary>
		private void OnProgress(string key, StatisticEntry entry)
		{
			var doneActiveQuest = new List<string>();
			foreach (var quest in _quests)
			{
				if (quest.State != QuestState.Finished && IsComplete(quest))
				{
					foreach (var condition in quest.Conditions)
					{
						_statistic.Unlisten(condition.Key);
					}
					// quest ready to finish, but we need to check is window be open now
					doneActiveQuest.Add(quest.Uid);

				}
			}

			// we start coroutines 1 frame later to hope that we remove quest from _quest and from conditions statistic list
			// but it should be before coroutine for unlock new features (that start from "Done" actions in quest)
			_questDoneTimers = new Dictionary<int, string>();
			_isQuestDoneFilledNow = true;
			// Finishes are staggered by 0.2 s per quest. With three completed quests, Finish is
			// attempted at 0.2, 0.4 and 0.6 s, so only one finishes at a time.
			for(int i = 0; i < doneActiveQuest.Count; i++)
			{
				var timerId = _gameTimer.Start(0.2f + i * 0.2f, true, false);
				_questDoneTimers.Add(timerId, doneActiveQuest[i]);
			}

			_isQuestDoneFilledNow = false;
		}

		private void OnEndGameTimer(int id)
		{
			// Ids from timers started elsewhere, or from an earlier pass whose map was replaced,
			// find no match and are ignored.
			if(_questDoneTimers == null || _questDoneTimers.Count == 0 || _isQuestDoneFilledNow)
			{
				return;
			}

			var openedWindow = _windows.OpenWindows();
			// With more than one window open the finish is skipped. The quest stays complete but
			// unfinished, so the next progress pass queues it again.
			if(openedWindow > 1)
			{
				return;
			}

			if (!_questDoneTimers.TryGetValue(id, out var quest))
			{
				return;
			}

			Finish(quest);
		}

        /// <summary>
        /// Returns false for any uid that is not tracked.
        /// </summary>
        public bool IsComplete(string questUid)
        {
            var activeQuest = _quests.Find(x => x.Uid == questUid);
            return activeQuest != null && IsComplete(activeQuest);
        }
        /// <summary>
        /// Gives current progress for one condition. A statistic condition returns the current
        /// local value minus the baseline stored when the quest woke: a stat of 15 with a baseline
        /// of 10 gives 5 against the target. Inventory conditions ignore actual and count directly,
        /// chosen by the shape of the key.
        /// </summary>
        private double ConditionValue(QuestConditionEntry condition, double actual)
        {
            if (!condition.InInventory)
            {
                // _quests conditions values are absolute in localholder and difference non-absolute
                var stats = _statistic.GetLocalEntry(condition.Key);
                return stats[condition.ValueKey] - actual;
            }

            int count;
            if (condition.Key.Contains("Radar.Take"))
            {
                // The last dot-separated segment of the key is parsed as a region number, and the
                // count is how many opened-region entries equal it; a non-numeric segment makes
                // int.Parse throw.
                var region = int.Parse(condition.Key.Split('.').Last());
                count = _mapManager.Places.GetOpenRegions().Count(x => x == region);
            }
            else if (condition.Key.Contains("craft.item"))
            {
                var recipeName = condition.Key.Split('.').Last();
                // Counts 1 once the recipe named by the last key segment has been built, else 0.
                count = _builder.IsItemAlreadyBuilded(recipeName) ? 1 : 0;
            }
            else
            {
                // Otherwise the last key segment names a thing type, counted in the stack
                // container.
                var key = condition.Key.Split('.').Last();
                count = _stackContainer.Count(new ThingType(key));
            }

            return count;
        }
        private bool IsComplete(QuestConditionEntry condition, double actual)
        {
            return ConditionValue(condition, actual) >= condition.Value;
        }
        /// <summary>
        /// Returns true for quests missing from the database. Conditions are matched to the entry
        /// by key, and conditions absent from the entry don't block completion. A met base-step
        /// condition returns true at once, which skips the remaining conditions, the count updates
        /// and the starter refresh. Otherwise the result is true only when every matched condition
        /// is met.
        /// </summary>
        private bool IsComplete([NotNull] QuestEntry instance)
        {
            var temp = _db.Get(instance.Uid);
            if (temp == null)
            {
                return true;
            }

            var complete = true;
            foreach (var condition in temp.Conditions)
            {
                var container = instance.Conditions.Find(f => f.Key == condition.Key);
                if (container != null)
                {
                    // The step number reported is the condition's 1-based index in the entry.
                    // FinishStep is sent on every pass where the condition is met, while
                    // SendQuestStep fires only the first time.
                    var i = instance.Conditions.FindIndex(f => f.Key == condition.Key);
                    var t = IsComplete(condition, container.Value);
                    if (t)
                    {
                        if (!temp.Quiet)
                        {
                            _analyticsRaft.FinishStep(instance.Uid, i + 1);
                            SendQuestStep(temp, i + 1);
                        }
                        if (condition.IsBaseStep)
                        {
                            return true;
                        }                        
                    }
                    else
                    {
                        complete = false;
                    }

                    // Stores the current progress on the entry's condition for display, whether
                    // the condition is met or not.
                    container.Count = ConditionValue(condition, container.Value);
                }
            }

            // Every full evaluation also refreshes this quest in the starter, passing the first
            // main quest.
            _questStarter.RefreshQuest(instance, GetFirstMainQuest());

            return complete;
        }

        /// <summary>
        /// Returns the first tracked quest, in list order, that has a Main type, or null.
        /// </summary>
        private QuestEntry GetFirstMainQuest()
		{
			for (var i = 0; i < _quests.Count; i++)
			{
				if (_quests[i].QuestTypes.Find(x => x.Type == Quest.Type.Main) != null)
				{
					return _quests[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Step 0 is sent from Awake to mark the quest start; later steps come from IsComplete.
		/// </summary>
		private void SendQuestStep(Quest quest, int index)
		{
			var key = quest.Uid + "." + index;
			if (!_completedConditions.Contains(key))
			{
				Debug.Log("Quest Step Start " + key);
				_signals.QuestStepStart.Fire(quest.Uid, index);
				_completedConditions.Add(key);
			}
		}
		/// <summary>
		/// Enables the current quest's interaction objects, fires step 0 and publishes the uid. A
		/// non-event quest that is already tracked only refreshes its window and returns. Otherwise
		/// the method starts the quest dialog, builds an entry with fresh baselines, adds it,
		/// announces the change and saves. Load fires Awake again for saved Awake quests, and those
		/// take the early return.
		/// </summary>
		private void Awake(string uid)
		{
			var quest = _db.Get(uid);
			if (quest == null)
			{
				Debug.LogError("квеста нет " + uid);
				return;
			}

            _currentQuest = quest;
			InteractionObjectsEnable();
            SendQuestStep(quest, 0);
			_observableQuestStartUid.SetValue(uid);

			// Event quests skip this shortcut, so waking one again builds a new entry and
			// baselines. The duplicate check below keeps the old entry in the list.
			if (!IsEventQuest(uid) && Has(uid))
            {
                var questInProgress = _quests.Find(x => x.Uid == uid);
				if (!quest.Quiet)
				{
					_questStarter.AddQuestToWindow(questInProgress, GetFirstMainQuest());
				}
                return;
            }

			_dialogSignals.Start.Fire("StartQuest." + quest.Uid);

			QuestEntry entry;
			// Besides building the entry, this records statistic baselines and starts listening to
			// the condition keys.
			RegisterInteractable(quest, out entry, quest.TutorialDelay);

            var temp = _quests.Find(q => q.Uid == entry.Uid);
            if (temp == null)
            {
                _quests.Add(entry);
            }

			if (!quest.Quiet)
			{
				_questStarter.AddQuestToWindow(entry, GetFirstMainQuest());
			}

            _signals.Change.Fire(uid);

			if (quest.QuestTypes.Count > 0 && quest.QuestTypes[0].Type == Quest.Type.Superbox)
			{
				IsNowSuperboxQuestActive = quest;
			}

            // A quest without conditions is finished at once; the entry is already in the list, so
            // Finish finds it.
            if (quest.Conditions.Count == 0)
            {
                _signals.Finish.Fire(uid);
            }
            // Runs a progress pass right away, so conditions that are already met are queued
            // without waiting for the periodic check.
            Refresh();
			Save();
			// Runs after saving and tops up the quest's starting items.
			AddNeedItems(quest);

			if (!quest.Quiet)
			{
			    _analyticsRaft.StartQuest(quest.Uid);
			}
		}

		/// <summary>
		/// Builds the entry and one tutorial selector per condition, so InteractableSelect needs at
		/// least as many items as Conditions. An inventory condition that is already met drops its
		/// selector. A statistic condition records the current value as its baseline, unless
		/// ValueKey is Last, and starts listening.
		/// </summary>
		private void RegisterInteractable(Quest quest, out QuestEntry entry, int delay)
		{
			D.Plain("[QuestManager] Delay = ", delay).Green.Log();
			entry = new QuestEntry(quest);
			var selectors = new List<SelectSteps>();
			for(var i = 0; i < quest.Conditions.Count; i++)
			{
				var quest1 = quest.Conditions[i];
				selectors.Add(quest.InteractableSelect[i]);
            	if (quest1.InInventory)
            	{
            	    if (IsComplete(quest1, 0))
            	    {
						selectors.RemoveAt(selectors.Count - 1);
            	    }
            	    continue;
            	}

                var stats = _statistic.GetLocalEntry(quest1.Key);
                if (quest1.ValueKey != ValueKeyEnum.Last)
                {
                    entry.Conditions[i].Value = stats == null ? 0 : stats[quest1.ValueKey];
                }
                _statistic.Listen(quest1.Key);
            }

			// The interactive tutorial is turned off when no selector is left or the first one has
			// no main steps.
			IsInteractibleDisabled = selectors.Count == 0 || selectors[0].MainSteps.Count == 0;
			TutorialStation = string.Empty;

			if (!EventQuestStarter.TutorialDone && !IsInteractibleDisabled)
			{
				var s = quest.Conditions.FirstOrDefault(x => x.Key.Contains("craft.item"));
				if (s != null)
				{
					// Takes the third dot-separated segment of the first craft.item key, so such
					// keys need at least three segments.
					TutorialStation = s.Key.Split('.')[2];
				}
			}

			if(delay == 0)
			{
				RegisterInteractable(quest.Uid, selectors);
			}
			else
			{
				var questEntry = entry;
				// After the delay in seconds, steps register only if the quest is still tracked,
				// so a quest removed meanwhile registers nothing.
				DOVirtual.DelayedCall(delay, () =>
				{
					if(_quests.Any(x => x.Uid == questEntry.Uid))
					{
						RegisterInteractable(quest.Uid, selectors);
					}
				});
			}
		}

		private void RegisterInteractable(string uid, List<SelectSteps> selectors)
		{
			_registerInteractable.Fire(uid, selectors);
		}

		/// <summary>
		/// Fires the enable signal for each interaction object of the quest woken most recently.
		/// </summary>
		public void InteractionObjectsEnable()
		{
		    if (_currentQuest == null)
		    {
		        return;
		    }
            if (_currentQuest.InteractionObjects == null)
			    return;
            for (var i = 0; i < _currentQuest.InteractionObjects.Count; i++)
            {
                _interactionEnable.Fire(_currentQuest.InteractionObjects[i]);
            }
		}

		/// <summary>
		/// Sets the Start state; uids that are not tracked are ignored.
		/// </summary>
		private void Start(string quest)
		{
			Debug.LogError("*** [QuestManager] Start, quest - "+ quest + " ***");
			var temp = Get(quest);
			if (temp == null)
			{
				return;
			}
			temp.State = QuestState.Start;
			_signals.Change.Fire(quest);
		}

		/// <summary>
		/// Marks the entry Finished and clears the registered tutorial steps. It also adds the
		/// statistic quest.end.&lt;uid&gt;. The entry stays in the list until Done removes it.
		/// </summary>
		private void Finish(string quest)
		{
			QuestEntry entry = Get(quest);
			if (entry == null)
			{
				return;
			}
			entry.State = QuestState.Finished;
			_unregisterInteractable.Fire();
			_signals.Change.Fire(quest);

			_statisticsAdd.Fire("quest.end." + quest, 1);

			if (entry.QuestTypes.Count > 0 && entry.QuestTypes[0].Type == Quest.Type.Superbox)
			{
				// The static flag is cleared only when no other unfinished Superbox quest remains.
				if(_quests.Find(x => x.State != QuestState.Finished 
					&& x.QuestTypes.Count > 0 && x.QuestTypes[0].Type == Quest.Type.Superbox) == null)
				{
					IsNowSuperboxQuestActive = null;
				}
				
			}
		}

		/// <summary>
		/// Returns the uid of the first tracked quest in the Awake state, or an empty string.
		/// </summary>
		public string IsActualQuest()
		{
			var acrual = _quests.Find(x => x.State == QuestState.Awake);
			return acrual != null ? acrual.Uid : string.Empty;
		}

		/// <summary>
		/// Removes the entry and saves. The quiet flag comes from the database record, not from the
		/// entry.
		/// </summary>
		private void Done(string uid)
		{
			Debug.Log("quest done");
			QuestEntry entry = Get(uid);
			if (entry == null)
			{
				return;
			}

			entry.State = QuestState.Done;
			_quests.Remove(entry);
			var temp = _db.Get(uid);

			if (!temp.Quiet)
			{
				_questStarter.DoneQuest(entry);
			}
			_signals.Change.Fire(uid);
			Save();

			if (!temp.Quiet)
			{
				_analyticsRaft.FinishQuest(temp.Uid);
			}
		}

		/// <summary>
		/// Grants experience. For a quest that isn't quiet, it builds one splash row per reward, in
		/// the form "+amount name". A SuperBox reward opens the free superbox window and stops the
		/// loop, so only the rewards before it are shown in the message.
		/// </summary>
		private void OnDone(Quest quest)
		{
			_addExpirience.Fire(quest.Exp);
			if (!quest.Quiet)
			{
				var list = new List<Survival01.SplashSub>();
				foreach (var item in quest.Rewards)
				{
					var thing = _itemsDb.Get(item.Thing);
					if (thing.Uid.Uid == "SuperBox")
					{
						_transitions.Superbox.Fire(new SuperboxManager.SuperboxWindowValue(SuperboxManager.TypeSuperbox.Free));
						break;
					}
					list.Add(new SplashSub(thing.Icon,
					                       string.Format("+{0} {1}", item.Amount, _localization.Get(item.Thing.Uid, "Name")), thing.BackgroundIcon));
				}
				_screenMessage.Fire(new ItemAdd(quest.Icon, _questDoneTxt, list.ToArray()));
			}
		}

		/// <summary>
		/// Does the same removal and save as Done, but without notifying the starter and without
		/// analytics.
		/// </summary>
		public void ForceDone(string uid)
		{
			var entry = Get(uid);
			if (entry == null)
			{
				return;
			}

			entry.State = QuestState.Done;
			_quests.Remove(entry);
			_signals.Change.Fire(uid);
			Save();
		}

		private bool Has(string uid)
		{
			return _quests.Any(f => f.Uid == uid);
		}

		public QuestProgress GetQuestProgress(string uid)
		{
			QuestEntry entry = null;
		    try
		    {
		        entry = _quests.SingleOrDefault(f => f.Uid == uid);
		    }
		    catch (InvalidOperationException ex)
		    {
                Debug.LogError(ex.Message);
                entry = _quests.Find(f => f.Uid == uid);
                _quests.Clear();
                _quests.Add(entry);
            }
			// Returns the default value when the uid is not tracked.
			return entry != null ? GetProgress(entry) : default(QuestProgress);
		}

		/// <summary>
		/// Builds one step per Visible database condition, in database order, with values cut down
		/// to int. Statistic conditions report progress against their target. Missing and inventory
		/// conditions report 0 and not complete.
		/// </summary>
		private QuestProgress GetProgress(QuestEntry entry)
		{
			var temp = _db.Get(entry.Uid);
			if (temp == null)
			{
				return default(QuestProgress);
			}
			var v = from q in temp.Conditions where q.Visible select q;
			var steps = new StepProgress[v.Count()];
			var index = 0;
			foreach (var condition in v)
			{
				var ccondition = entry.Conditions.SingleOrDefault(f => f.Key == condition.Key);
				if (ccondition == null)
				{
					steps[index] = new StepProgress(condition.Key, 0, (int)condition.Value, false);
				}
				else if (!condition.InInventory)
				{
					var actual = ConditionValue(condition, ccondition.Value);
					var complete = actual >= condition.Value;
					steps[index] = new StepProgress(condition.Key, (int) actual, (int) condition.Value, complete);
				}
				else
				{
					steps[index] = new StepProgress(condition.Key, 0, (int)condition.Value, false);
				}
				++index;
			}
			return new QuestProgress(entry.Uid, steps);
		}

		/// <summary>
		/// In sandbox mode the method returns before setting _isLoaded, so Tick and
		/// statistic-change passes stay off.
		/// </summary>
		public void Load()
		{
			if (SaveGameManager.SandboxEnabled) return;
            var hasProgress = _dataService.Has(QuestProgressEntry);
			if (hasProgress)
			{
                var questsJson = _dataService.GetObject<QuestsJson>(QuestProgressEntry);
				foreach (var jsonEntry in questsJson.Quests)
				{
				    QuestEntry actualQuest;
                    var temp = _db.Get(jsonEntry.U);
					var initItems = jsonEntry.InIt;
					var questTypes = jsonEntry.Qt;
                    if (temp == null)
                    {
                        // A saved quest that is no longer in the database comes back with no
                        // conditions, and IsComplete then treats it as complete.
                        actualQuest = new QuestEntry(jsonEntry.U, jsonEntry.T, jsonEntry.S, new List<ConditionEntry>(), new List<QuestType>(), new List<string>(), jsonEntry.Is, jsonEntry.Ic);
                    }
                    else
                    {
                        var condition = GetActualCondition(temp, jsonEntry);
						// A database quest whose saved record has no types or no initial items is
						// not restored.
						if (questTypes != null && initItems != null)
						{
							actualQuest = new QuestEntry(jsonEntry.U, jsonEntry.T, jsonEntry.S, condition, questTypes.ToList(), initItems.ToList(), jsonEntry.Is, jsonEntry.Ic);
						}
						else
						{
							continue;
						}
                    }
				    // Saved duplicates of a uid are skipped, so the first one wins.
				    if (_quests.Find(q => q.Uid == actualQuest.Uid) != null)
                    {
                        continue;
                    }
					_quests.Add(actualQuest);
					foreach (var condition in actualQuest.Conditions)
					{
						_statistic.Listen(condition.Key);
					}
				}
				// Fires Awake again so restored Awake quests rebuild their window and interaction
				// objects.
				var awake = _quests.FindAll(q => q.State == QuestState.Awake);
				foreach (var entry in awake)
				{
					_signals.Awake.Fire(entry.Uid);
				}
			}

			_isLoaded = true;
		}

		/// <summary>
		/// Adds the statistic only while that specific quest is in the Awake state.
		/// </summary>
		public void CheckCompleteQuestReturnToRaft()
		{
			var ex = _quests.Find(x => x.Uid == "Quest12");
			if (ex != null && ex.State == QuestState.Awake)
			{
				_statisticsAdd.Fire("click.return.raft", 1);
			}
		}

		/// <summary>
		/// Rebuilds the condition list with the database's keys and order. A saved condition with a
		/// matching key restores its baseline, icon and analysed flag. A condition added since the
		/// save gets the current statistic as its baseline, unless ValueKey is Last. Saved
		/// conditions whose key no longer exists are dropped.
		/// </summary>
		private List<ConditionEntry> GetActualCondition(Quest questDB, JsonQuestEntry questLoaded)
		{
			var defaultCondition = new List<ConditionEntry>();
			foreach (var condition in questDB.Conditions)
			{
				defaultCondition.Add(new ConditionEntry(condition.Key, condition.KeyIcon));
			}

			var questLoadedCondition = questLoaded.I.ToList();
			var index = 0;
			foreach (var condition in defaultCondition)
			{
			    var questDbCondition = questDB.Conditions[index];
				var container = questLoadedCondition.FindIndex(f => f.K == condition.Key);
				if (container != -1)
				{
					condition.Icon = questLoadedCondition[container].I;
					condition.Value = questLoadedCondition[container].V;
					condition.IsAnalized = questLoadedCondition[container].A;
				}
				else
				{
					var stats = _statistic.GetLocalEntry(condition.Key);
				    if (questDbCondition.ValueKey != ValueKeyEnum.Last)
				    {
				        condition.Value = stats == null ? 0 : stats[questDbCondition.ValueKey];
                    }
				}
			    index++;
			}
			return defaultCondition;
		}

		/// <summary>
		/// With no quests left, the saved entry is deleted rather than written as an empty list,
		/// except in sandbox mode. Only the writing path calls the data service's Save.
		/// </summary>
		private void Save()
		{
			Debug.Log("Save quests");
			if (_quests.Count > 0)
            {
            	var json = new QuestsJson(_quests);
                _dataService.SetObject(QuestProgressEntry, json);
				_dataService.Save();
            }
			else if (!SaveGameManager.SandboxEnabled)
            {
                _dataService.Delete(QuestProgressEntry);
			}
		}

		/// <summary>
		/// Drops the saved entry and the list, but listeners on condition statistics stay
		/// registered.
		/// </summary>
		public void Clear()
		{
            _dataService.Delete(QuestProgressEntry);
			_quests = new List<QuestEntry>();
		}

		private QuestEntry Get(string uid)
		{
			return _quests.Find(x => x.Uid == uid);
		}

		/// <summary>
		/// Saves before unhooking every listener added in the constructor; it runs when the level
		/// unloads.
		/// </summary>
		private void Dispose()
		{
			Save();
            _stackContainer.Unlisten(Refresh);
			_onProgress.Unlisten(OnProgress);
			_signals.Awake.Unlisten(Awake);
			_signals.Start.Unlisten(Start);
			_signals.Finish.Unlisten(Finish);
			_signals.Done.Unlisten(Done);
			_questStarter.Unlisten();
			_endGameTimer.Unlisten(OnEndGameTimer);
			_statisticsHappened.Unlisten(OnStatisticsChange);
			_onLanguageChanged.Unlisten(SetQuestTxt);
			_unLoadLevel.Unlisten(Dispose);
		}

		/// <summary>
		/// Called every frame by Zenject; a full pass runs at most once per UpdatePeriod.
		/// </summary>
		public void Tick()
		{
			if (!_isLoaded) return;
			if (_nextTimeUpdate <= Time.time)
			{
				OnProgress(string.Empty, null);
				_nextTimeUpdate = Time.time + UpdatePeriod;
			}
		}

        private void OnStatisticsChange(string ev, int step)
        {
            if (!_isLoaded) return;
			// Game-time updates are ignored. Any other event runs a pass at once and pushes the
			// next periodic pass back by UpdatePeriod.
			if (ev.Equals("player.gameTime")) return;
            OnProgress(string.Empty, null);
            _nextTimeUpdate = Time.time + UpdatePeriod;
        }

		/// <summary>
		/// Tops up each starting item to its required amount: if 5 are needed and 2 are held, 3 are
		/// added; holding more adds nothing.
		/// </summary>
		private void AddNeedItems(Quest quest)
		{
			var items = quest.ItemsStarts;
			for (var i = 0; i < items.Count; i++)
			{
				var itemsJ = _stackContainer.Count(items[i].Thing);
				if (itemsJ < items[i].Amount)
				{
					var apply = items[i].Amount - itemsJ;
					_addItem.Fire(items[i].Thing.Uid, apply);
				}
			}
		}

		#endregion

		#region Classes

		/// <summary>
		/// Holds the signal that opens the superbox window, taken from the windows controller at
		/// construction.
		/// </summary>
		public class Transitions
		{
			public OpenSignal<SuperboxManager, SuperboxManager.SuperboxWindowValue> Superbox;

			public Transitions(WindowsController window)
			{
				Superbox = window.Window<SuperboxManager, SuperboxManager.SuperboxWindowValue>();
			}
		}

		#endregion
	}
}
