/*
 * Connects the tutorial signals to the step and analytics managers. Interface initialization
 * restores step highlighting once. A registered step list goes first to analytics and then to the
 * step manager, and an unregister drops the active steps. A level unload saves analytics and
 * removes these subscriptions. Load and Clear are passed on for callers outside the signals.
 */
using System.Collections.Generic;
using InteractableTutorial.Signals;
using LoadLevelManager.Signals;
using Quests;
using Survival.Signals;

namespace InteractableTutorial
{
    public class InteractableTutorialManager
    {
        private readonly InteractableTutorialStepManager _tutorialStepManager;
        private readonly InteractableTutorialAnalyticManager _tutorialAnalyticManager;
        
        private readonly RegisterTutorialStep _registerSteps;
        private readonly UnregisterTutorialStep _unregisteSteps;
        private readonly OnInterfaceInitialized _onInterfaceInitialized;
        private readonly UnloadLevel _unloadLevel;
        
        /// <summary>
        /// All subscriptions are made during construction, so the managers react to signals from
        /// then on.
        /// </summary>
        public InteractableTutorialManager(InteractableTutorialStepManager tutorialStepManager,
            InteractableTutorialAnalyticManager tutorialAnalyticManager,
            RegisterTutorialStep registerSteps,
            UnregisterTutorialStep unregisteSteps,
            OnInterfaceInitialized onInterfaceInitialized, 
            UnloadLevel unloadLevel)
        {
            _tutorialStepManager = tutorialStepManager;
            _tutorialAnalyticManager = tutorialAnalyticManager;
            _registerSteps = registerSteps;
            _unregisteSteps = unregisteSteps;
            _onInterfaceInitialized = onInterfaceInitialized;
            _unloadLevel = unloadLevel;
            
            _onInterfaceInitialized.Listen(Initialize);
            _registerSteps.Listen(SetSelectSteps);
            _unregisteSteps.Listen(DropSelectSteps);
            _unloadLevel.Listen(Dispose);
        }

        /// <summary>
        /// Saves analytics through its Dispose before unsubscribing, and the unload subscription
        /// removes itself as well.
        /// </summary>
        private void Dispose()
        {
            _tutorialAnalyticManager.Dispose();
            
            _registerSteps.Unlisten(SetSelectSteps);
            _unregisteSteps.Unlisten(DropSelectSteps);
            _unloadLevel.Unlisten(Dispose);
        }

        /// <summary>
        /// Unsubscribes after the first call, so step restoration runs only once.
        /// </summary>
        private void Initialize()
        {
            _tutorialStepManager.Initialize();
            _onInterfaceInitialized.Unlisten(Initialize);
        }

        /// <summary>
        /// Only the step manager is loaded here, because the analytics manager loads itself when
        /// constructed.
        /// </summary>
        public void Load()
        {
            _tutorialStepManager.Load();
        }

        public void Clear()
        {
            _tutorialStepManager.Clear();
            _tutorialAnalyticManager.Clear();
        }
        
        /// <summary>
        /// Analytics gets the name and list first, so the tutorial is recorded before the step
        /// manager highlights the first group.
        /// </summary>
        private void SetSelectSteps(string name, List<SelectSteps> obj)
        {
            _tutorialAnalyticManager.StartTutorialSteps(name, obj);
            _tutorialStepManager.SetSelectSteps(name, obj);
        }

        private void DropSelectSteps()
        {
            _tutorialStepManager.DropSelectSteps();
        }
    }
}
