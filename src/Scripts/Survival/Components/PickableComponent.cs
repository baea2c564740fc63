/*
 * Marks an object the player can pick up and holds its item uid and a special flag. Enable and
 * Disable toggle its collider. Destroy deactivates the object only when a uid is set and the
 * injected statistics dependency is present.
 */
using System;
using Statistics.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Components
{
    public class PickableComponent : MonoBehaviour
    {
        [SerializeField]
        private string _uid;
        
        [SerializeField]
        private bool _special;
        
        public string Uid
        {
            get => _uid;
            set => _uid = value;
        }

        public bool IsPickable { get; set; }

        public bool Special
        {
            get => _special;
            set => _special = value;
        }
        
        public event Action OnDestroy;

        [Inject]
        private StatisticsInc _statisticsInc;

        public void Enable()
        {
            gameObject.SetActive(true);
            GetComponent<Collider>().enabled = true;
        }

        public void Disable()
        {
            GetComponent<Collider>().enabled = false;
        }

        public void Destroy()
        {
            if (string.IsNullOrEmpty(_uid) || _statisticsInc == null)
            {
                return;
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// On deactivation this runs any OnDestroy subscribers, or Destroy itself if there are
        /// none. It then replaces the handler with an empty lambda, so a later disable invokes
        /// nothing.
        /// </summary>
        void OnDisable()
        {
            if (OnDestroy == null)
                OnDestroy = Destroy;

            OnDestroy();
            OnDestroy = () => { };
        }
    }
}
