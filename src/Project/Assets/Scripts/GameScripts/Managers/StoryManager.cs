/*
 * Delays opening the story window: a start signal records the story string and arms a timer, and
 * Step opens the window once 1.5 seconds of frame time have accumulated. Screen-state changes are
 * tracked to report IsPaused, and unloading the level detaches all three subscriptions made in the
 * constructor.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Stories01.ScriptableObjects;
using Stories01.Signals;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Stories01.Managers
{
    public class StoryManager : IStepable
    {
        public class Transitions
        {
            public readonly OpenSignal<StorieWindowManager, string> Story;

            public Transitions(WindowsController window)
            {
                Story = window.Window<StorieWindowManager, string>();
            }
        }

        private readonly Transitions _transitions;
        private readonly UnloadLevel _unloadLevel;
        private readonly StoriesSignals.Story _storySignals;
        private readonly ScreenStateChange _onStateChange;
        private ScreenState _state;
        private float _timer;
        private  const float TimePeriod = 1.5f;
        private bool _isStoryTime;
        private string _story;

        public StoryManager(Transitions transitions, UnloadLevel unloadLevel, ScreenStateChange onStateChange, StoriesSignals.Story storySignals)
        {
            _storySignals = storySignals;
            _transitions = transitions;
            _unloadLevel = unloadLevel;
            _onStateChange = onStateChange;
            
            _unloadLevel.Listen(UnloadLevel);
            _onStateChange.Listen(StateChange);
            _storySignals.Start.Listen(StartListen);
        }

        private void StateChange(ScreenState state)
        {
            _state = state;
        }

        /// <summary>
        /// A repeated start before the window opens replaces the story string but keeps the running
        /// timer, so only the latest one is shown.
        /// </summary>
        private void StartListen(string str)
        {
            _isStoryTime = true;
            _story = str;
        }

        private void UnloadLevel()
        {
            _storySignals.Start.Unlisten(StartListen);
            _onStateChange.Unlisten(StateChange);
            _unloadLevel.Unlisten(UnloadLevel);
        }

        /// <summary>
        /// Paused whenever any screen state other than None is active.
        /// </summary>
        public bool IsPaused => _state != ScreenState.None;

        public void Step()
        {
            if (_isStoryTime)
            {
                // Time.deltaTime is summed per call; at 60 calls per second the window opens after
                // about 90 calls. The timer resets to zero after firing so the next story waits
                // the full period again.
                _timer += Time.deltaTime;
                if (_timer >= TimePeriod)
                {
                    _transitions.Story.Fire(_story);
                    _isStoryTime = false;
                    _timer = 0f;
                }
            }
        }
    }
}
