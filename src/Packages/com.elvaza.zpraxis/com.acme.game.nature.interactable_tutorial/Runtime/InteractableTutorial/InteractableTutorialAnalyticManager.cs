/*
 * Reports the first click on each tutorial step to analytics and remembers across sessions which
 * steps were clicked. Starting a tutorial flattens its main steps into one list stored under the
 * tutorial's name. Each ComponentClicked notification marks the first unclicked matching step of
 * the current tutorial as done and sends the tutorial name with a two-digit step number. An index
 * key holds the started names in order, and each name has its own key. Data is loaded in the
 * constructor and saved after each start and click, and again on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.AbTest;
using Garmerix;
using Acme.Cloud.DataService.Interfaces;
using Observer;
using Observer.Interfaces;
using ModestTree;
using Quests;
using Survival.Windows;
using UnityEngine;

namespace InteractableTutorial
{
    public class InteractableTutorialAnalyticManager
    {
        /// <summary>
        /// This is the key of the started-names list and also the prefix of every per-name key
        /// built by ToKey.
        /// </summary>
        private const string _dataKey = "Interactable.Tutorial.Analytic";
        
        /// <summary>
        /// Maps a tutorial name to its flattened steps. A name in _stepsSaved whose list did not
        /// load has no entry here.
        /// </summary>
        private readonly Dictionary<string, List<Step>> _data = new Dictionary<string, List<Step>>();
        private readonly AnalyticsManager _analyticsManager;
        private readonly IDataService _dataService;
        private readonly ObserverManager _observerManager;
        private readonly AbTestManager _abTest;
        private readonly AnalyticsRaft _analyticsRaft;

        /// <summary>
        /// Started tutorial names in start order. After loading, the last one becomes current.
        /// </summary>
        private List<string> _stepsSaved;
        private string _current;
        private IObserverLite<InteractableInterface.Select> _componentClicked;

        public InteractableTutorialAnalyticManager(AnalyticsManager analyticsManager, IDataService dataService,
            ObserverManager observerManager, AbTestManager abTest, AnalyticsRaft analyticsRaft)
        {
            _analyticsManager = analyticsManager;
            _dataService = dataService;
            _observerManager = observerManager;
            _abTest = abTest;
            _analyticsRaft = analyticsRaft;

            _componentClicked = _observerManager.GetObserver<InteractableInterface.Select>("ComponentClicked");
            _componentClicked.Update += OnComponentClicked;

            Load();
        }

        public void Dispose()
        {
            Save();
        }

        private void Save()
        {
            if (_stepsSaved == null)
            {
                return;
            }
            
            _dataService.SetObject(_dataKey, new Loaded<string>{List = _stepsSaved});
            foreach (var item in _data)
            {
                _dataService.SetObject(ToKey(item.Key), new Loaded<Step>{List = item.Value});
            }

        }
        
        private void SaveStep(string name)
        {
            _dataService.SetObject(_dataKey, new Loaded<string>{List = _stepsSaved});
            _dataService.SetObject(ToKey(name), new Loaded<Step>{List = _data[name]});
        }
        
        private void Load()
        {
            var loadedStepsSaved = _dataService.GetObject<Loaded<string>>(_dataKey);
            _stepsSaved = loadedStepsSaved != null ? loadedStepsSaved.List : new List<string>();

            foreach (var s in _stepsSaved)
            {
                var loadedData = _dataService.GetObject<Loaded<Step>>(ToKey(s));
                if (loadedData != null)
                {
                    _data.Add(s, loadedData.List);
                }
                else
                {
                    Debug.Log(s);
                }
            }

            // With no list loaded there is no current tutorial. Otherwise the last started name
            // becomes current even if its own list was missing, in which case clicks are ignored.
            if (_data.Count == 0)
            {
                return;
            }

            _current = _stepsSaved[_stepsSaved.Count - 1];
        }

        /// <summary>
        /// Deletes every per-name key and the index key and empties memory, so any tutorial can be
        /// started again.
        /// </summary>
        public void Clear()
        {
            foreach (var s in _stepsSaved)
            {
                _dataService.Delete(ToKey(s));
            }
            
            _dataService.Delete(_dataKey);
            _stepsSaved.Clear();
            _data.Clear();
            _current = null;
        }
        
        public void StartTutorialSteps(string name, List<SelectSteps> list)
        {
            // A name that was ever started is ignored, so each tutorial is tracked once for as
            // long as its saved data exists; starting it again needs Clear.
            if (_stepsSaved.Contains(name))
            {
                return;
            }
                
            _current = name;
            _data.Add(name, GetSteps(list));
            _stepsSaved.Add(name);
            SaveStep(name);
        }

        private void OnComponentClicked(InteractableInterface.Select select)
        {
            if (string.IsNullOrEmpty(_current))
            {
                return;
            }

            if (!_data.TryGetValue(_current, out var list))
            {
                return;
            }

            // Only a step not yet done counts, so repeated clicks on one element report once. If
            // the same element appears twice, the second click reports the later step.
            var stepIndex = list.FindIndex(f => f.Equals(select) && f.D == false);
            if (stepIndex == -1)
            {
                return;
            }

            list[stepIndex].D = true;
            var nameAnalytic = NameToAnalytic(_current);
            var stepAnalytic = StepToAnalytic(stepIndex);
            _analyticsRaft.OnTutorialStep(nameAnalytic + "." + stepAnalytic);
            SaveStep(_current);
        }

        /// <summary>
        /// Flattens the MainSteps of every group in order. Support steps are not tracked, and step
        /// numbers keep counting across groups.
        /// </summary>
        private List<Step> GetSteps(List<SelectSteps> list) => 
            list
                .SelectMany(step => step.MainSteps, (step, mainStep) => new Step(mainStep))
                .ToList();

        private string ToKey(string name) => "Interactable.Tutorial.Analytic." + name;
        /// <summary>
        /// For example, XTutorial becomes X, so with step index 0 the reported id is X.02.
        /// </summary>
        private string NameToAnalytic(string name) => name.Replace("Tutorial", string.Empty);

        /// <summary>
        /// Shifts the index by two and pads it to two digits: 0 gives 02, 7 gives 09, and 8 gives
        /// 10.
        /// </summary>
        private string StepToAnalytic(int index)
        {
            index += 2;
            return index >= 10 ? index.ToString() : "0" + index;
        }

        #region SavedData

        /// <summary>
        /// Serializable list wrapper used for both stored shapes, the names and the steps.
        /// </summary>
        [Serializable]
        class Loaded<T>
        {
            public List<T> List = new List<T>();
        }

        class CurrentSteps
        {
            public string Name;
            public List<Step> List;
        }

        /// <summary>
        /// P and C hold the path and component uid of a main step, and D turns true once that step
        /// has been clicked.
        /// </summary>
        [Serializable]
        class Step
        {
            public string P;
            public string C;
            public bool D;
            
            public Step(InteractableInterface.Select select)
            {
                P = select.Path;
                C = select.ComponentUid;
                D = false;
            }

            /// <summary>
            /// Matches a Select with the same path and component uid, which is how FindIndex finds
            /// the clicked step.
            /// </summary>
            public override bool Equals(object obj) => 
                P == ((InteractableInterface.Select) obj).Path && C == ((InteractableInterface.Select) obj).ComponentUid;
        }

        #endregion
    }
}
