/*
 * Runs the timed raft trip between two anchors and persists it under a fixed key. StartTrip gets
 * the total time from AnchorsTrip, starts a GameTimer and records its id. The end-game-timer event
 * then finishes the trip, optionally behind a shading effect, by marking the goal visited,
 * standing the player there and firing EndSwim. A Trip with timer id 0 means no trip is running,
 * which EndTimer, GetRemainingTime and Clear rely on.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Utils;
using Statistics.Signals;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival01;
using Zenject;
using UnityEngine;
using Installers;
using Survival.Islands.View;
using Other;

namespace Survival.GlobalMap
{
    public class TripManager
    {
        private readonly string SAVE_KEY = "Trip.Data";
        
        private Trip _trip;
        private readonly IDataService _dataService;
        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;
        private readonly AnchorsTrip _anchorsTrip;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly PlayerPositionManager _playerPositionManager;
        private readonly AvailablePlacesManager _availablePlacesManager;
        private readonly StatisticsInc _statisticsInc;
        private readonly Shading _shading;
        private readonly WorldTimeManager _worldTime;
        private readonly GlobalMapSignals _signals;

        /// <summary>
        /// Loads the saved trip at construction, so the trip exists before the end-of-timer
        /// listener is added.
        /// </summary>
        public TripManager(IDataService dataService, GameTimer gameTimer, EndGameTimer endGameTimer, AnchorsTrip anchorsTrip,
            IslandsGenerator islandsGenerator, PlayerPositionManager playerPositionManager, AvailablePlacesManager availablePlacesManager, 
            StatisticsInc statisticsInc, GlobalMapSignals signals, Shading shading, WorldTimeManager worldTime)
        {
            _dataService = dataService;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _anchorsTrip = anchorsTrip;
            _islandsGenerator = islandsGenerator;
            _playerPositionManager = playerPositionManager;
            _availablePlacesManager = availablePlacesManager;
            _statisticsInc = statisticsInc;
            _shading = shading;
            _worldTime = worldTime;
            _signals = signals;
            Load();

            _endGameTimer.Listen(EndTimer);
        }

        public void Save()
        {
            Debug.LogFormat("[{0}] Save {1}\n", GetType(), _trip);
            _dataService.SetObject(SAVE_KEY, _trip);
        }

        public void Load()
        {
            if (_dataService.Has(SAVE_KEY))
            {
                _trip = _dataService.GetObject<Trip>(SAVE_KEY);
            }
            else
            {
                Clear();
            }
        }

        public void Clear()
        {
            _trip = new Trip(0, 0, 0);
            Save();
        }

        /// <summary>
        /// Reloads the saved trip so the timer id is the stored one, then stops that timer and
        /// resets the trip before saving.
        /// </summary>
        public void AfterDie()
        {
            Load();
            
            _gameTimer.StopTimer(_trip.IdTimer);

            _trip.ResetTrip();

            Save();
        }

        /// <summary>
        /// The trip is saved before the position switches to ToAnchor and the islands are
        /// destroyed, and StartSwim fires last.
        /// </summary>
        public void StartTrip(int start, int finish)
        {
            int time = _anchorsTrip.GetTime(start, finish);
            int id = _gameTimer.Start(time);

            _trip = new Trip(start, finish, id);
            Save();

            _playerPositionManager.StartTrip();
            _islandsGenerator.DestroyAllIslands();
            _signals.StartSwim.Fire(start, finish);
        }

        /// <summary>
        /// Ignores timers other than the trip's own, and any call while no timer id is stored.
        /// Clearing the id and moving Start to Finish is saved before the end effects run, so a
        /// reload in between sees a finished trip.
        /// </summary>
        private void EndTimer(int id)
        {
            int timerId = _trip.IdTimer;
            if (timerId != default && id == timerId)
            {
                _trip.IdTimer = 0;
                _trip.Start = _trip.Finish;
                Save();

                if (_shading != null)
                {
                    _shading.ShowShading(EndTrip);
                }
                else
                {
                    EndTrip();
                }
            }
        }

        private void EndTrip()
        {
            _worldTime.AddDay(0.05f);
            int goal = _trip.Finish;
            _availablePlacesManager.VisitAnchor(goal);
            _playerPositionManager.StandToAnchor(goal);
            _statisticsInc.Fire("Anchor.Swim." + goal);
            _signals.EndSwim.Fire(goal);
        }

        public int GetRemainingTime()
        {
            if (_trip == null)
            {
                return 0;
            }

            int idTimer = _trip.IdTimer;
            if (idTimer == 0)
            {
                return 0;
            }

            return _gameTimer.GetRemainingTimeInInteger(idTimer);
        }

        /// <summary>
        /// Walks the legs, subtracting each leg time until passedTime is zero or negative;
        /// passedTime / times[i] + 1 is then the fraction of leg i already done. Example: legs [5,
        /// 7] with 8 passed give 3 and then -4, so the result is leg 1 at -4/7 + 1 ≈ 0.43. Exactly
        /// 5 passed gives leg 0 at 1.0, and zero passed returns the whole trip at 1.0.
        /// </summary>
        public TripModel GetCurrentProgress()
        {
            float passedTime = _gameTimer.GetTimeInInteger(_trip.IdTimer);
            int start = _trip.Start;
            int finish = _trip.Finish;
            if (passedTime == 0)
            {
                return new TripModel(start, finish, 1.0f);
            }

            var trace = _anchorsTrip.GetTrace(start, finish);
            var times = _anchorsTrip.GetTime(trace);
            int i = -1;
            while (passedTime > 0)
            {
                i++;
                passedTime -= times[i];
            }

            float percent = passedTime / times[i] + 1;
            TripModel tripModel = new TripModel(trace[i], trace[i+1], percent);
            return tripModel;
        }

        /// <summary>
        /// Stops the timer and runs EndTimer directly, finishing the trip at once. With no stored
        /// timer id, EndTimer does nothing.
        /// </summary>
        public void Boost()
        {
            int idTimer = _trip.IdTimer;
            _gameTimer.StopTimer(idTimer);
            EndTimer(idTimer);
        }
    }
}
