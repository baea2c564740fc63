/*
 * Guides the player through a tutorial by highlighting elements through the interactable manager.
 * A tutorial is an ordered list of groups. The active group has all its support elements
 * highlighted plus one target element, which starts as the group's first main step. Clicking the
 * target moves to the next main step, then to the next group, and after the last group drops the
 * tutorial; selecting or clicking another element of the group moves the target there. The list
 * and the active group index are stored under one key, and Save does nothing until Load or Clear
 * has run, so stored progress is never overwritten before it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InteractableTutorial.Signals;
using LoadLevelManager.Signals;
using Acme.Cloud.DataService.Interfaces;
using DG.Tweening;
using Observer;
using Quests;
using Observer.Interfaces;
using UnityEngine;
using Zenject;

namespace InteractableTutorial
{
    public class InteractableTutorialStepManager
    {
        private const string _saveKey = "Interactable.Tutorial";

        private readonly InteractableInterface.InteractableManager _interactableManager;
        private readonly ObserverManager _observerManager;
        private readonly IDataService _dataService;

        private List<SelectSteps> _selectSteps;
        private SelectSteps _now;
        /// <summary>
        /// A value of -1 means no active group, in which case Initialize restores nothing.
        /// </summary>
        private int _currentStepIndex = -1;
        /// <summary>
        /// The element currently set as target, which can be either a main or a support step of the
        /// active group.
        /// </summary>
        private string _nowComponentUid;
        private string _nowPath;

        private IObserverLite<InteractableInterface.Select> _componentSelect;
        private IObserverLite<InteractableInterface.Select> _componentClicked;
        private bool _loaded;

        public InteractableTutorialStepManager(InteractableInterface.InteractableManager interactableManager,
            ObserverManager observerManager, IDataService dataService)
        {
            _interactableManager = interactableManager;
            _observerManager = observerManager;
            _dataService = dataService;

            _componentSelect = _observerManager.GetObserver<InteractableInterface.Select>("ComponentSelect");
            _componentClicked = _observerManager.GetObserver<InteractableInterface.Select>("ComponentClicked");

            _componentSelect.Update += OnSelectElement;
            _componentClicked.Update += OnClickElement;
        }
        
        public void Save()
        {
            if (!_loaded)
            {
                return;
            }
            
            _dataService.SetObject(_saveKey, new Saved
            {
                I = _currentStepIndex, 
                L = _selectSteps
            });
        }
        
        /// <summary>
        /// When nothing is stored the defaults stay. _loaded is set in both cases, so later saves
        /// go through.
        /// </summary>
        public void Load()
        {
            var saved = _dataService.GetObject<Saved>(_saveKey);
            if (saved != null)
            {
                _selectSteps = saved.L;
                _currentStepIndex = saved.I;
            }

            _loaded = true;
        }
        
        /// <summary>
        /// Re-highlights the stored group once the interface exists. Progress inside a group is not
        /// stored, so it restarts at the group's first main step.
        /// </summary>
        public void Initialize()
        {
            if (_currentStepIndex == -1)
            {
                return;
            }
            
            SelectStepByIndex(_currentStepIndex);
        }

        /// <summary>
        /// Clears only the stored data. In-memory steps stay as they are, and saving is enabled.
        /// </summary>
        public void Clear()
        {
            _dataService.Delete(_saveKey);
            _loaded = true;
        }

        private void OnClickElement(InteractableInterface.Select select)
        {
            if (_selectSteps == null)
            {
                return;
            }
            
            if (string.IsNullOrEmpty(_nowPath) || string.IsNullOrEmpty(_nowComponentUid))
            {
                return;
            }

            // Clicking the target advances. With main steps A, B, C and target B, the next index
            // is 2 and C becomes the target. With a support step as target, FindIndex gives -1, so
            // the index becomes 0 and the target moves to A.
            if (_nowPath == select.Path &&_nowComponentUid == select.ComponentUid)
            {
                var stepMainIndex = _now.MainSteps
                    .FindIndex(f => f.Path == select.Path && f.ComponentUid == select.ComponentUid);
                
                if ((stepMainIndex += 1) < _now.MainSteps.Count)
                {
                    _interactableManager.RemoveSelectComponent(_nowPath, _nowComponentUid);
                    var newStep =  _now.MainSteps[stepMainIndex];
                    _interactableManager.AddSelectComponent(newStep.Path, newStep.ComponentUid);
                    SetNow(newStep.Path, newStep.ComponentUid);
                    _interactableManager.Update();
                }
                else
                {
                    // After the group's last main step the next group starts, and after the last
                    // group the tutorial is dropped.
                    var index = _selectSteps.IndexOf(_now);
                    if ((index += 1) < _selectSteps.Count)
                    {
                        SelectStepByIndex(index);
                    }
                    else
                    {
                        DropSelectSteps();
                    }
                }
            }
            else
            {
                // A click on any other element moves the target there, but only if it belongs to
                // the active group.
                GoToStepByPath(select.Path, select.ComponentUid);
            }
        }
        
        /// <summary>
        /// The previous group's highlights are removed before the new index is checked. When the
        /// index has no group, an error is logged and nothing is highlighted or saved.
        /// </summary>
        private void SelectStepByIndex(int index)
        {
            _currentStepIndex = index;
            UnregisterStep();

            if (_selectSteps == null || _currentStepIndex >= _selectSteps.Count || _selectSteps[_currentStepIndex] == null)
            {
                Debug.LogError("SelectStepByIndex => _selectSteps[_currentStepIndex] = null!");
                return;
            }

            RegisterStep(_selectSteps[_currentStepIndex]);
            // Within this class, saves happen only here and on drop, so moves inside a group are
            // not saved.
            _interactableManager.Update();
            Save();
        }
        
        private void OnSelectElement(InteractableInterface.Select select)
        {
            if (_selectSteps == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_nowPath) || string.IsNullOrEmpty(_nowComponentUid))
            {
                return;
            }

            // The target moves only when both the path and the component uid differ from it. An
            // element that shares either one with the target leaves it in place.
            if (_nowPath != select.Path && _nowComponentUid != select.ComponentUid)
            {
                GoToStepByPath(select.Path, select.ComponentUid);
            }
        }

        /// <summary>
        /// The name is not used here. A non-empty list replaces any earlier list and starts at
        /// group 0, while a null or empty list drops the tutorial.
        /// </summary>
        public void SetSelectSteps(string name, List<SelectSteps> obj)
        {
            if (obj != null && obj.Count > 0)
            {
                _selectSteps = obj;
                SelectStepByIndex(0);
            }
            else
            {
                DropSelectSteps();
            }
        }

        /// <summary>
        /// Support elements stay highlighted for the whole group. Of the main steps, only the first
        /// is highlighted and made the target. A group with no main steps keeps the previous target
        /// values.
        /// </summary>
        private void RegisterStep(SelectSteps steps)
        {
            if (steps.SupportSteps != null)
            {
                foreach (var step in steps.SupportSteps)
                {
                    _interactableManager.AddSelectComponent(step.Path, step.ComponentUid);
                }
            }

            if (steps.MainSteps != null && steps.MainSteps.Count > 0)
            {
                _interactableManager.AddSelectComponent(steps.MainSteps[0].Path, steps.MainSteps[0].ComponentUid);
                SetNow(steps.MainSteps[0].Path, steps.MainSteps[0].ComponentUid);
            }

            _now = steps;
        }

        /// <summary>
        /// Saving here stores index -1 with no list, so a later Load restores nothing.
        /// </summary>
        public void DropSelectSteps()
        {
            UnregisterStep();
            _selectSteps = null;
            _currentStepIndex = -1;
            Save();
        }

        /// <summary>
        /// Removes the highlight from every support and main step of the group, not just the
        /// target, because the target can be any of them.
        /// </summary>
        private void UnregisterStep()
        {
            if (_now == null)
            {
                return;
            }
            
            if (_now.SupportSteps != null)
            {
                foreach (var step in _now.SupportSteps)
                {
                    _interactableManager.RemoveSelectComponent(step.Path, step.ComponentUid);
                }
            }

            if (_now.MainSteps != null)
            {
                foreach (var step in _now.MainSteps)
                {
                    _interactableManager.RemoveSelectComponent(step.Path, step.ComponentUid);
                }
            }

            _now = null;
        }

        /// <summary>
        /// Main steps are matched by path alone. If the match also has the given component, it is
        /// treated as already in place. Otherwise the target moves to the main step with that path,
        /// and the view is refreshed even when it was already the target. Support steps are
        /// searched only when no main step has the path.
        /// </summary>
        private void GoToStepByPath(string path, string componentUid)
        {
            if (_now == null)
            {
                return;
            }

            var index = _now.MainSteps.FindIndex(f => f.Path == path);
            if (index != -1)
            {
                var step =  _now.MainSteps[index];
                if (step.Path == path && step.ComponentUid == componentUid)
                {
                    return;
                }
                
                if (!SetMainStepByIndex(index))
                {
                    _interactableManager.Update();
                }
                return;
            }
            
            if (_now.SupportSteps == null)
            {
                return;
            }

            index = _now.SupportSteps.FindIndex(f => f.Path == path);
            if (index == -1)
            {
                return;
            }
            
            SetSupportStepByIndex(index);
        }

        /// <summary>
        /// Returns false with no changes when the step is already the target. Otherwise it swaps
        /// the highlight, refreshes and returns true.
        /// </summary>
        private bool SetMainStepByIndex(int index)
        {
            var select =  _now.MainSteps[index];
            if (select.Path == _nowPath && select.ComponentUid == _nowComponentUid)
            {
                return false;
            }
            
            _interactableManager.RemoveSelectComponent(_nowPath, _nowComponentUid);
            _interactableManager.AddSelectComponent(select.Path, select.ComponentUid);
            SetNow(select.Path, select.ComponentUid);
            _interactableManager.Update();
            return true;
        }
        
        /// <summary>
        /// Does the same swap for a support step, but returns nothing because the caller needs no
        /// result.
        /// </summary>
        private void SetSupportStepByIndex(int index)
        {
            var select =  _now.SupportSteps[index];
            if (select.Path == _nowPath && select.ComponentUid == _nowComponentUid)
            {
                return;
            }
            
            _interactableManager.RemoveSelectComponent(_nowPath, _nowComponentUid);
            _interactableManager.AddSelectComponent(select.Path, select.ComponentUid);
            SetNow(select.Path, select.ComponentUid);
            _interactableManager.Update();
        }

        private void SetNow(string path, string componentUid)
        {
            _nowPath = path;
            _nowComponentUid = componentUid;
        }
        
        #region SavedData
        [Serializable]
        private class Saved
        {
            public int I;
            public List<SelectSteps> L;
        }
        #endregion
    }
}
