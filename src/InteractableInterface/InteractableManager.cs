/*
 * Tracks which interactable UI component is selected inside a tree of WindowData built from the
 * view's transform. It publishes the current selection and the last click through two observables
 * registered with ObserverManager. Register and unregister signals add or remove a component both
 * in the tree and in a wait list keyed by window path. UpdateState walks down the chain of
 * selected windows, records their path segments, and moves the view's highlight from the old
 * component to the new one. Refresh rebuilds the tree and reapplies its pending selections, and a
 * level unload removes every listener.
 */
using InteractableDescription.Test;
using InteractableInterface.Enums;
using InteractableInterface.Installer;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using InteractableInterface.View;
using LoadLevelManager.Signals;
using Observer;
using Observer.Models;
using Quests;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Windows;
using DefaultNamespace.Survival.StopTraining;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Object = System.Object;

namespace InteractableInterface
{
    public class InteractableManager
    {
        /// <summary>
        /// Window paths are dot separated: "Main.Bag" splits into ["Main", "Bag"], and empty
        /// segments are dropped.
        /// </summary>
        private readonly char[] _separator = { '.' };
        private WindowData _windows;
        private readonly ObserverManager _observerManager;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly ScreenStateChange _screenStateChange;
        private readonly UnregisterInteractable _unregisterInteractable;
        private readonly RegisterInteractable _registerInteractable;
        private readonly UnloadLevel _onUnLoadLevel;
        private readonly UIHudControlsPanel _hudControlsPanel;
        private readonly TutorialManager _tutorialManager;
        private readonly StopTrainingManager _stopTrainingManager;

        private InteractableView _view;
        private ScreenState _state;
        /// <summary>
        /// Setting _componentSelect or _componentClicked goes through SetValue on these
        /// observables, which is how selection changes are published.
        /// </summary>
        private readonly Observable<Select> _observableComponentSelect = new Observable<Select>("ComponentSelect", true);
        private readonly Observable<Select> _observableComponentClicked = new Observable<Select>("ComponentClicked", true);


        /// <summary>
        /// Holds the path segments collected by the last UpdateState walk. It is read to find the
        /// previously selected component, and PathEquals compares against it to decide whether a
        /// change applies to the open window.
        /// </summary>
        private List<string> _windowsOpened = new List<string>();
        /// <summary>
        /// Maps a window path to the component uids from AddSelectComponent. Uids are unique per
        /// path and are removed by RemoveSelectComponent.
        /// </summary>
        private readonly Dictionary<string, List<string>> _waitRegister = new Dictionary<string, List<string>>();

        private Select _componentSelect
        {
            get => _observableComponentSelect.Value;
            set => _observableComponentSelect.SetValue(value);
        }

        private Select _componentClicked
        {
            get => _observableComponentClicked.Value;
            set => _observableComponentClicked.SetValue(value);
        }

        public InteractableManager(ObserverManager observerManager, 
                                   InteractableView view, 
                                   UpdateInterfaceTree updateTree,  
                                   UnregisterInteractable  unregisterInteractable,
                                   RegisterInteractable registerInteractable, 
                                   ScreenStateChange screenStateChange, 
                                   UnloadLevel onUnLoadLevel, 
                                   TutorialManager tutorialManager, 
                                   UIHudControlsPanel hudControlsPanel,
                                   StopTrainingManager stopTrainingManager
        )
        {
            _observerManager = observerManager;
            _view = view;
            _updateTree = updateTree;
            _unregisterInteractable = unregisterInteractable;
            _registerInteractable = registerInteractable;
            _onUnLoadLevel = onUnLoadLevel;
            _tutorialManager = tutorialManager;
            _stopTrainingManager = stopTrainingManager;

            _screenStateChange = screenStateChange;
            _hudControlsPanel = hudControlsPanel;

            // These are registered before Init, which already runs UpdateState and sets their
            // values.
            _observerManager.RegisterObservable(ref _observableComponentSelect);
            _observerManager.RegisterObservable(ref _observableComponentClicked);

            Init();
        }

        private void Init()
        {
            // Root of the window tree, with OnPress as the press callback that sets
            // _componentClicked.
            _windows = new WindowData(_view.transform, string.Empty, OnPress);
            _windows.Listen(Update);

            // Replays stored registrations into the new tree before listening and running the
            // first UpdateState.
            foreach (var use in _waitRegister)
            foreach (var key in use.Value)
            {
                AddComponent(use.Key, key);
            }

            Listen();
            Update();
        }

        private void Listen()
        {
            _updateTree.Listen(Refresh);
            _registerInteractable.Listen(AddSelectComponent);
            _unregisterInteractable.Listen(RemoveSelectComponent);
            // A level unload runs Dispose, which also removes this listener.
            _onUnLoadLevel.Listen(Dispose);
            _screenStateChange.Listen(UpdateState);
        }

        #region region Dispose

        private void Dispose()
        {
            // Removes the listeners attached by Listen and Init, and calls Unlisten on the view.
            _view.Unlisten();
            _windows.Unlisten();
            _updateTree.Unlisten(Refresh);
            _registerInteractable.Unlisten(AddSelectComponent);
            _unregisterInteractable.Unlisten(RemoveSelectComponent);
            _onUnLoadLevel.Unlisten(Dispose);
            _screenStateChange.Unlisten(UpdateState);
        }

        #endregion

        private void Refresh()
        {
            // Pending selections are read from the tree before it refreshes and are reapplied
            // afterwards.
            List<Path> needSelect = _windows.GetAllNeedSelect();

            // Update is detached while the tree rebuilds and reattached after it. A single Update
            // call follows once the selections are back.
            _windows.Unlisten();
            _windows.Refresh();

            _windows.Listen(Update);

            foreach (var path in needSelect)
            foreach (string componentUid in path.ComponentUids)
                AddSelectComponent(path.WindowPath, componentUid);

            Update();
        }

        private void UpdateState(ScreenState state)
        {
            _state = state;
        }

        public void SetVisible(bool on)
        {
            _view.SetVisible(on);
        }

        public void Update()
        {
            // Passes UpdateState to the view as a callback, and the view decides when it runs.
            _view.UpdateState(UpdateState);
        }

        private void OnPress(string path, string componentUid)
        {
            // Each press publishes a new Select with the window path and uid through the clicked
            // observable.
            _componentClicked = new Select {Path = path, ComponentUid = componentUid};
        }

        private void UpdateState()
        {
            try
            {
                // The previously selected component is taken from the window the last walk ended
                // in, before _windowsOpened is cleared.
                ComponentData oldSelected = null;
                if (_windowsOpened.Count > 0)
                {
                    WindowData oldWindowData = GetWindow(_windowsOpened.ToArray());
                    oldSelected = oldWindowData.GetSelectedComponent();
                    _windowsOpened.Clear();
                }

                WindowData windowData = _windows;
                // Descends from the root while each window reports a selected child, appending the
                // segments of each child's WindowPath. windowData ends as the deepest selected
                // window.
                while (GetSelectedWindow(ref windowData))
                {
                    string[] windowsHierarchy = GetPath(windowData.WindowPath);

                    _windowsOpened.AddRange(windowsHierarchy);
                }


                ComponentData componentData = windowData.SelectComponent();
                if (componentData != null)
                {
                    // Select and Deselect run only when the path or uid differs from the published
                    // selection, but the observable is set again either way.
                    if (_componentSelect.Path != componentData.IComponent.Path ||
                        _componentSelect.ComponentUid != componentData.IComponent.ComponentUid)
                    {
                        if (oldSelected != null)
                            Deselect(oldSelected);
                        Select(componentData);
                    }

                    _componentSelect = new Select(componentData);
                }
                else
                {
                    // When nothing is selectable, the highlight is cleared and the published
                    // selection names only the window, with an empty uid.
                    if (oldSelected != null)
                        Deselect(oldSelected);
                    Select(null);
                    _componentSelect = new Select {Path = windowData.WindowPath, ComponentUid = string.Empty};
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so a failed walk leaves _windowsOpened as far
                // as it got.
                Debug.LogErrorFormat("[{0}] UpdateState exeption. {1}", GetType(), e);
            }
        }

        private void Deselect(ComponentData component)
        {
            _view.Deselect(component);
        }

        private void Select(ComponentData component)
        {
            // While training is stopped the view is not asked to select, and that includes the
            // null that clears the highlight.
            if (_stopTrainingManager.IsStop)
                return;

            // The view is told whether the HUD controls panel is currently active in the
            // hierarchy.
            bool isHudOpen = _hudControlsPanel.gameObject.activeInHierarchy;
            _view.Select(component, isHudOpen);
        }

        public RectTransform GetComponentTransform(string windowsPath, string componentUid)
        {
            string[] path = windowsPath.Split(_separator, StringSplitOptions.RemoveEmptyEntries);
            WindowData windowData = GetWindow(path);
            return windowData.GetComponent(componentUid);
        }

        public void AddSelectComponent(string windowsPath, string componentUid)
        {
            // The pair is applied to the tree now and kept in the wait list even when the window
            // path does not resolve, because AddComponent's result is ignored.
            AddComponent(windowsPath, componentUid);
            AddToWaitList(windowsPath, componentUid);
        }

        private bool AddComponent(string windowsPath, string componentUid)
        {
            string[] path = windowsPath.Split(_separator, StringSplitOptions.RemoveEmptyEntries);
            WindowData windowData = GetWindow(path);
            if (windowData != null)
            {
                windowData.AddSelectedComponent(componentUid);
                // Selection is recomputed at once only when this window is the one currently open,
                // and Select runs only if the selected uid changed.
                if (PathEquals(path))
                {
                    ComponentData selectBefore = windowData.GetSelectedComponent();
                    ComponentData selected = windowData.SelectComponent();
                    if (selected != null)
                        if (selectBefore == null || selectBefore.IComponent.ComponentUid != selected.IComponent.ComponentUid)
                            Select(selected);
                }

                return true;
            }

            return false;
        }

        public void RemoveSelectComponent(string windowsPath, string componentUid)
        {
            // Removes the pair from both the tree and the wait list. A missing window path or an
            // unknown uid leaves the wait list unchanged.
            RemoveComponent(windowsPath, componentUid);
            RemoveAtWaitList(windowsPath, componentUid);
        }

        private bool RemoveComponent(string windowsPath, string componentUid)
        {
            string[] path = windowsPath.Split(_separator, StringSplitOptions.RemoveEmptyEntries);
            WindowData windowData = GetWindow(path);
            if (windowData == null)
                return false;

            // In the open window the current highlight is cleared first, whichever component it is
            // on, and then the uid is removed.
            if (PathEquals(path))
            {
                ComponentData selected = windowData.GetSelectedComponent();
                if (selected != null)
                    Deselect(selected);
            }

            windowData.RemoveSelectedComponent(componentUid);
            return true;
        }

        private void AddToWaitList(string windowPath, string componentUId)
        {
            // Adding "Main.Bag","slot1" twice leaves a single entry, and a new path gets a fresh
            // one-item list.
            if (_waitRegister.ContainsKey(windowPath))
            {
                if (!_waitRegister[windowPath].Contains(componentUId))
                    _waitRegister[windowPath].Add(componentUId);
            }
            else
                _waitRegister.Add(windowPath, new List<string>() { componentUId });
        }

        private void RemoveAtWaitList(string windowPath, string componentUId)
        {
            // A path whose list becomes empty keeps its key.
            if (_waitRegister.ContainsKey(windowPath))
                _waitRegister[windowPath].Remove(componentUId);
        }

        private WindowData GetWindow(string[] path)
        {
            WindowData result = null;

            // The first segment is looked up from the root and each later one from the previous
            // result. An empty path returns null.
            for (int i = 0, n = path.Length; i < n; i++)
            {
                if (result == null)
                    result = _windows.GetWindow(path[i]);
                else
                    result = result.GetWindow(path[i]);
            }

            return result;
        }

        private bool GetSelectedWindow(ref WindowData window)
        {
            // Moves window down one level when it has a selected child, and reports whether it
            // did.
            WindowData result = window.GetSelectedWindow();
            if (result != null)
            {
                window = result;
                return true;
            }

            return false;
        }

        private bool PathEquals(string[] path)
        {
            // True only when the lengths match and every index holds the same segment, so
            // ["Main","Bag"] does not match ["Main"].
            return path.Length == _windowsOpened.Count && !_windowsOpened.Where((t, i) => path[i] != t).Any();
        }

        private string[] GetPath(string path)
        {
            return path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>
    /// A window path plus component uids, as returned by GetAllNeedSelect and reapplied in Refresh.
    /// </summary>
    class Path
    {
        public string       WindowPath;
        public List<string> ComponentUids;
    }
}
