/*
 * Scene component that drives tutorial steps from quest signals. Zenject calls Initialize after
 * filling the injected fields. Unless sandbox mode is on, Initialize subscribes to the signals and
 * destroys every "Item"-tagged object. Quest starts spawn tutorial objects and briefly lock input
 * while the camera turns toward a target. Finishing Quest1 removes the spawned object, and
 * UnloadLevel triggers Dispose, which unsubscribes everything.
 */
using Garmerix;
using DG.Tweening;
using InteractableInterface.Signals;
using LoadLevelManager.Signals;
using Quests.Signals;
using Stories01.Signals;
using Survival.GlobalMap;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Tutorial
{
    public class TutorialScene : MonoBehaviour
    {
        [SerializeField]
        private GameObject _tutorialBox;
        [SerializeField]
        private GameObject _tutorialThachGroup;

        [Inject] private Acme.Analytics.AnalyticsManager _analyticsManager;
        [Inject] private PlayerLookAt _playerLookAt;
        [Inject] private LockInput _lockInput;
        [Inject] private EventMessage _eventMessage;
        [Inject] private DiContainer _di;
        [Inject] private Items _items;
        [Inject] private Markers.UIHudMarkerView _markerView;
        [Inject] private UpdateInterfaceTree _updateTree;
        [Inject] private global::Survival.Controllers.PickableSpawner _pickableSpawner;
        [Inject] private StoriesSignals.Story _storySignals;
        [Inject] private Statistics.Signals.StatisticsInc _statisticsInc;
        [Inject] private AnalyticsRaft _analyticsRaft;
        [Inject] private QuestStepStart _questStepStart;
        [Inject] private global::Survival.Islands.IslandsGenerator _islandsGenerator;


        /// <summary>
        /// Holds the single spawned tutorial object. OnTutorial01 and OnQuest13 both do nothing
        /// while it is set, and ClearScene resets it, so Quest13 spawns its group only after
        /// Quest1's box is cleared.
        /// </summary>
        private UnityEngine.GameObject _go;
        private UnloadLevel _unloadLevel;

        private QuestSignals _questSignals;
        private GlobalMapSignals _mapSignals;

        private void Awake()
        {
        }

        public void Listen()
        {
            _unloadLevel.Listen(Dispose);
            _questStepStart.Listen(OnQuestStart);
            _questSignals.Done.Listen(OnQuestDone);
            _mapSignals.StartSwim.Listen(OnStartSwim);

            foreach (var item in UnityEngine.GameObject.FindGameObjectsWithTag("Item"))
            {
                Destroy(item);
            }
        }

        [Inject]
        private void Initialize(QuestSignals questSignals,
            UnloadLevel unloadLevel, GlobalMapSignals mapSignals)
        {
            _questSignals = questSignals;
            _unloadLevel = unloadLevel;
            _mapSignals = mapSignals;

            // In sandbox mode nothing is subscribed, including Dispose.
            if (Save.SaveGameManager.SandboxEnabled)
            {
                return;
            }
            
            Listen();
        }

        private void OnStartSwim(int from, int to)
        {
        }

        private void OnQuestStart(string quest, int index)
        {
            switch (quest)
            {
                case "Quest1":
                    OnTutorial01();
                break;

                case "Quest8":
                    // Waits 1 second before turning toward the tutorial island.
                    DOVirtual.DelayedCall(1f, OnTutorial08);
                break;

                case "Quest12":
                    OnTutorial12(quest);
                    break;
                case "Quest13":
                    OnQuest13();
                    break;
            }
        }

        private void OnTutorial12(string quest)
        {
            Destroy(GameObject.Find("Arrow(Clone)"));
        }

        private void OnQuestDone(string obj)
        {
            switch (obj)
            {
                case "Quest1":
                    ClearScene();
                    break;
            }
        }
        
        public void OnTutorial08()
        {
            var islandView = _islandsGenerator.GetTutorialIsland().Island;
            // Unity's bool conversion is false for a missing or destroyed object, which skips the
            // camera turn.
            if (islandView) 
            {
                float duration = 0.8f;
                // Input stays locked for the same 0.8 s as the look, so the player can't interfere
                // with the camera turn.
                _lockInput.Fire(duration);
                _playerLookAt.Fire(islandView.transform.position, duration);
                _updateTree.Fire();
            }
        }

        private void OnTutorial01()
        {
            if (_go != null)
                return;

            _go = Instantiate(_tutorialBox);
            
            var pickable = _go.GetComponent<global::Survival.Components.PickableComponent>();
            // Instantiated objects don't pass through the container, so the component is injected
            // by hand.
            _di.Inject(pickable);
            
            float duration = 0.8f;
            _lockInput.Fire(duration);
            
            _playerLookAt.Fire(_go.transform.position, duration);
            _analyticsRaft.OnTutorialEvent("box.arrow");
        }

        private void OnQuest13()
        {
            // Unity's overloaded equality makes this true once the component is destroyed, so a
            // late signal does nothing.
            if (this == null || this.gameObject == null)
                return;

            if (_go != null)
                return;

            _go = Instantiate(_tutorialThachGroup);
            // The group faces the same way as this object.
            _go.transform.forward = this.transform.forward;

            var pickables = _go.GetComponentsInChildren<global::Survival.Components.PickableComponent>();
            foreach (var pickable in pickables)
            {
                _di.Inject(pickable);
                _pickableSpawner.CreateMarker(pickable);
            }

            foreach (var pickable in pickables)
            {  
                // Casts an unbounded ray from this object toward each pickable in turn. Any
                // "Build" hit anywhere along it, even beyond the pickable, rejects that pickable.
                // The first pickable with no such hit gets the 0.5 s look, and if every ray hits a
                // "Build" object, no look happens.
                var marker = pickable.transform.position - this.transform.position;
                var ray = new Ray(this.transform.position, marker);
                var hits = Physics.RaycastAll(ray);
                bool canOpen = true;
                foreach (var item in hits)
                {
                    if (item.transform.CompareTag("Build"))
                    {
                        canOpen = false;
                        break;
                    }
                }

                if (canOpen)
                {
                    float duration = 0.5f;
                    _lockInput.Fire(duration);
                    _playerLookAt.Fire(pickable.transform.position, duration);
                    break;
                }
            }
        }

        private void ClearScene()
        {
            Destroy(_go);
            _go = null;
        }

        private void Dispose()
        {
            _questStepStart.Unlisten(OnQuestStart);
            _questSignals.Done.Unlisten(OnQuestDone);
            _mapSignals.StartSwim.Unlisten(OnStartSwim);

            // Also unsubscribes itself, so a later unload never calls Dispose again.
            _unloadLevel.Unlisten(Dispose);
        }
    }
}
