/*
 * Shows a yes/no "Training" popup when one of three listed quests starts, and remembers a refusal.
 * A No answer sets the stop flag, persists it under SAVE_KEY and fires QuestStepStart with step 0
 * for the quest that raised the popup. A Yes answer changes nothing. The constructor loads the
 * flag, so after a refusal Start returns immediately in this and every later session and the popup
 * never appears again.
 */
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Quests;
using Quests.Signals;
using Survival.Windows;

namespace DefaultNamespace.Survival.StopTraining
{
    public class StopTrainingManager
    {
        private const string SAVE_KEY = "save.stop.parameter";
        
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly QuestSignals _questSignals;
        private bool _isStop;
        /// <summary>
        /// Uid matched in Start; OnNo reads it later, so it must be set before the popup is
        /// answered.
        /// </summary>
        private string _isStartQuest;

        private readonly string[] START_QUESTS = new []
        {
            "Quest18",
            "Quest30",
            "Quest39"
        };

        public StopTrainingManager(IDataService dataService, Transitions transitions, QuestSignals questSignals)
        {
            _dataService = dataService;
            _transitions = transitions;
            _questSignals = questSignals;
            Load();
        }

        public bool IsStop => _isStop;

        public void Start(Quest quest)
        {
            if (_isStop)
            {
                return;
            }

            if (quest == null)
            {
                return;
            }
            
            // FirstOrDefault yields null for any uid outside START_QUESTS, such as "Quest19", and
            // the method then returns without a popup.
            _isStartQuest = START_QUESTS.FirstOrDefault(x => x == quest.Uid);

            if (_isStartQuest == null)
            {
                return;
            }
            
            ShowWindow();
        }

        private void ShowWindow()
        {
            var data = new YesNoPopupManager.Data();
            // Uid that identifies which yes/no popup content to show.
            data.Uid = "Training";
            data.OnYes = OnYes;
            data.OnNo = OnNo;
            data.GrayIcons = true;
            
            _transitions.Popup.Fire(data);
        }

        private void OnNo()
        {
            _isStop = true;
            Save();
            // Restarts the matched quest at step 0 after the refusal is saved.
            _questSignals.QuestStepStart.Fire(_isStartQuest, 0);
        }

        private void OnYes()
        {
        }
        
        private void Load()
        {
            // A missing key reads as false, so a fresh save always allows the popup.
            _isStop = _dataService.Has(SAVE_KEY) && _dataService.GetBool(SAVE_KEY);
        }

        private void Save()
        {
            _dataService.SetBool(SAVE_KEY, _isStop);
            _dataService.Save();
        }

        /// <summary>
        /// Wraps the yes/no popup open signal obtained from WindowsController.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> Popup;

            public Transitions(WindowsController windows)
            {
                Popup = windows.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }
    }
}
