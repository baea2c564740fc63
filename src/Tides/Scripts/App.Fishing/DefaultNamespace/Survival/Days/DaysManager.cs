/*
 * Counts in-game days for a HUD panel by watching the sun's state and persists the count through
 * IDataService under SAVE_KEY. Attach loads the saved day (1 if none is stored) and shows it. Each
 * Step moves the sun icons and counts a new day whenever the sun state falls below its previous
 * value.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Interfaces;
using Spreadsheets.Stepables;
using Survival;
using UnityEngine;

namespace DefaultNamespace.Survival.Days
{
    public class DaysManager : IHud, IStepable, IPanel
    {
        public const string SAVE_KEY = "days.in.game";
        
        private readonly DaysView           _panel;
        private readonly Other.Sun          _sun;
        private readonly IDataService       _dataService;
        
        /// <summary>
        /// Sun state seen on the previous Step; it starts at 0.
        /// </summary>
        private float _lastState;
        private int _day;

        public DaysManager(DaysView panel, Other.Sun sun,
            IDataService dataService)
        {
            _panel          = panel;
            _sun            = sun;
            _dataService    = dataService;
        }

        public string Uid { get { return "Days"; }}
        
        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();
            
            Load();
            _panel.SetDays(_day);
        }
        
        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            
        }

        public void Unlisten()
        {
            
        }

        public bool IsPaused { get; private set; }
        
        public void Step()
        {
            _panel.RotateSun(_sun.State);

            // A drop means the state wrapped, for example from 0.97 to 0.02, so one day is added
            // and saved immediately.
            if (_lastState > _sun.State)
            {
                _day++;
                Save();
                _panel.SetDays(_day);
            }

            _lastState = _sun.State;
        }

        private void Load()
        {
            // Defaults to day 1. Attach must run before Step, or the count starts from 0.
            _day = _dataService.GetInt(SAVE_KEY, 1);
        }
        
        private void Save()
        {
            _dataService.SetInt(SAVE_KEY, _day);
            _dataService.Save();
        }
    }
}
