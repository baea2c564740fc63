/*
 * Drives one scene object through numbered interaction steps and reports its lifecycle over the
 * injected InteractionSignal. The object is "born" either in Start or later, when an
 * InteractionEnable signal carries its Uid; birth fires IWasBorn and runs the step 0 event.
 * Callers then reset the counters with ClearRepeats, append one repeat count per step, and call
 * IncStep. When a step's count runs out, the step advances and that step's configured UnityEvent
 * fires. Entering a trigger collider fires CameToArea, and destruction fires IDestroyed.
 */
using System;
using System.Collections.Generic;
using Acme.Utilities.Debuging;
using UnityEngine;
using Zenject;
using INS = InteractionObjects.Model.InteractionAction;

namespace InteractionObjects
{
    public class InteractionObjectComponent : MonoBehaviour
    {
        /// <summary>
        /// Pairs a step number with the UnityEvent to invoke when that step is reached; entries are
        /// matched by Step, not by their position in the list.
        /// </summary>
        [Serializable]
        private class Events
        {
            public int Step;
            public UnityEngine.Events.UnityEvent Event;
        }
        
        /// <summary>
        /// Compared with the string carried by InteractionEnable to decide whether this object
        /// should be born.
        /// </summary>
        public string Uid;
        public Transform MarkerPosition;
        [SerializeField] private bool _enableOnStart;
        [Header("Шаг 0 - при старте"), SerializeField] private List<Events> _events;

        private int _step = 0;
        /// <summary>
        /// Remaining repeat count for each step, indexed by step number; it stays null until
        /// ClearRepeats or IncStep creates it.
        /// </summary>
        private List<int> _repeatsInSteps;
        private InteractionObjectsInstaller.InteractionSignal _interactionSignal;
        private InteractionObjectsInstaller.InteractionEnable _interactionEnable;
        /// <summary>
        /// Records whether OnEnableComponent is subscribed, so Start subscribes it only once and
        /// OnDestroy unsubscribes only what was subscribed.
        /// </summary>
        private bool _isListen = false;
        
        [Inject]
        private void Initialize(
            InteractionObjectsInstaller.InteractionEnable interactionEnable,
            InteractionObjectsInstaller.InteractionSignal interactionSignal)
        {
            _interactionSignal = interactionSignal;
            _interactionEnable = interactionEnable;
        }

        private void Start()
        {
            if (_enableOnStart)
            {
                Born();
            }
            else
            {
                if (!_isListen)
                {
                    _interactionEnable.Listen(OnEnableComponent);
                }

                _isListen = true;    
            }
        }

        private void Born()
        {
            D.Plain("родился " + gameObject.name).Red.Bold.Log();
            SendSignal(INS.IWasBorn);
            DoEvent(0);
        }

        private void OnEnableComponent(string uid)
        {
            if (uid != Uid) return;
            Born();
        }

        private void OnTriggerEnter(Collider other)
        {
            SendSignal(INS.CameToArea);
        }

        private void SendSignal(INS action)
        {
            _interactionSignal.Fire(this, action);
        }

        public void ClearRepeats()
        {
            _step = 0;
            if (_repeatsInSteps == null)
            {
                _repeatsInSteps = new List<int>();
            }
            else
            {
                _repeatsInSteps.Clear();
            }
        }
        
        public void AddRepeatsInSteps(int repeats)
        {
            _repeatsInSteps.Add(repeats);
        }
        
        /// <summary>
        /// Example: with repeats [2, 1] at step 0, the first call leaves 1. The second reaches 0,
        /// moves to step 1 and fires its event. The next call moves to step 2 and fires that event,
        /// after which step 2 is outside the list and further calls do nothing.
        /// </summary>
        public void IncStep()
        {
            if (_repeatsInSteps == null)
            {
                ClearRepeats();
            }
            if (_step < 0 || _step >= _repeatsInSteps.Count) return;
            
            _repeatsInSteps[_step] -= 1;
            if (_repeatsInSteps[_step] <= 0)
            {
                _step++;
                DoEvent(_step);
            }
        }
        
        public int GetStep()
        {
            return _step;
        }
        
        private void DoEvent(int step)
        {
            if (_events == null || _events.Count == 0) return;
            // Only the first entry with a matching Step runs, and a step without an entry passes
            // silently.
            var stepAction = _events.Find(x => x.Step == step);
            if (stepAction == null) return;
            stepAction.Event.Invoke(); 
        }
        
        /// <summary>
        /// Removes only this component, not its GameObject; the removal in turn runs OnDestroy and
        /// sends IDestroyed.
        /// </summary>
        public void Destroy()
        {
            Destroy(this);
        }

        private void OnDestroy()
        {
            if (_isListen)
            {
                _interactionEnable.Unlisten(OnEnableComponent);
            }

            _isListen = false;
            SendSignal(INS.IDestroyed);
        }
    }
}
