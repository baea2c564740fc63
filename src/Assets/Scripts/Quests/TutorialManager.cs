/*
 * Tracks tutorial progress as an int stored through the data service under AWAIT_INDEX. On first
 * run it seeds that index to 1 and fires Awake with the configured start quest. Awake events are
 * forwarded to TutorialQuestStart. Done events move the index forward only for quests named
 * "Quest" plus a number in range.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Quests.Signals;
using Survival.Signals;
using Zenject;

namespace Quests
{
	public class TutorialManager : IInitializable, IDisposable
	{
		public const string AWAIT_INDEX = "Tutorial.Await.Index";
		private const string QUEST = "Quest";
		/// <summary>
		/// Once the index reaches 13, IsTutorialIIsland turns false.
		/// </summary>
		private const int END = 13;

		private readonly Settings _settings;
		private readonly IDataService _dataService;
		private readonly QuestSignals _questSignals;
		private readonly TutorialQuestStart _questStart;

		public TutorialManager(Settings settings, IDataService dataService, QuestSignals questSignals, TutorialQuestStart questStart)
		{
			_settings = settings;
			_dataService = dataService;
			_questSignals = questSignals;
			_questStart = questStart;
		}

		public void Initialize()
		{
			// Subscribing before firing lets OnQuestAwake receive the start quest fired just
			// below.
			_questSignals.Done.Listen(OnQuestDone);
			_questSignals.Awake.Listen(OnQuestAwake);
			// A stored index of 0 marks a tutorial that has not started yet; setting it to 1 first
			// means this branch runs only once.
			if (CurrentTutorial() == 0)
			{
				_dataService.SetInt(AWAIT_INDEX, 1);
				_questSignals.Awake.Fire(_settings.StartQuest);
			}
		}

		public void Dispose()
		{
			_questSignals.Done.Unlisten(OnQuestDone);
			_questSignals.Awake.Unlisten(OnQuestAwake);
		}

		// A quest of the chain awakes: what opens with it (an island) hears it.
		private void OnQuestAwake(string quest)
		{
			_questStart.Fire(quest);
		}

		public int CurrentTutorial()
		{
			return _dataService.GetInt(AWAIT_INDEX);
		}

		public bool IsTutorialIIsland()
		{
			// For example, index 12 gives true and index 13 gives false.
			return CurrentTutorial() < END;
		}

		private void OnQuestDone(string quest)
		{
			// "Quest5" with an index of 5 moves it to 6, "Quest3" with an index of 5 is ignored so
			// the index never goes back, and "Quest13" is ignored because it is not below END.
			if (quest.StartsWith(QUEST) && int.TryParse(quest.Substring(QUEST.Length), out var index) &&
				index >= CurrentTutorial() && index < END)
			{
				// Finishing "Quest12" stores 13, which ends the tutorial.
				_dataService.SetInt(AWAIT_INDEX, index + 1);
			}
		}

		/// <summary>
		/// Holds the id of the quest that is fired when the tutorial begins.
		/// </summary>
		public class Settings
		{
			public readonly string StartQuest;

			public Settings(string startQuest)
			{
				StartQuest = startQuest;
			}
		}
	}
}
